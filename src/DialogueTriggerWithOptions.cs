/*
 * Plays one of seven scripted line sets on a TextMeshPro label the first time the Player-tagged
 * collider enters and, when an Animator is available, fires an animation trigger at that moment
 * and sets a bool parameter 6.52 seconds later. Start resolves the Animator, falling back to a
 * scene lookup by object name when the inspector field is empty. The inspector enum picks the line
 * set through GetSelectedDialogue, and the dialogue and the animation run as independent
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using TMPro;  // Подключаем TextMeshPro

public class DialogueTriggerWithOptions : MonoBehaviour
{
    public TMP_Text dialogueText;        // Текст (TextMeshPro)
    /// <summary>
    /// Seconds each line stays on screen; with the default 2, the eleven-line first set takes 22
    /// seconds.
    /// </summary>
    public float textSpeed = 2f;         // Задержка между репликами (по умолчанию 2 секунды)
    public float delayBeforeStart = 1f;  // Задержка перед началом диалога
    /// <summary>
    /// When false, delayBeforeStart is ignored and the first line appears in the same frame as the
    /// trigger entry, since the coroutine runs up to its first yield immediately.
    /// </summary>
    public bool useDelayBeforeStart = false;  // Включение/выключение задержки перед диалогом
    
    // Выбор диалога
    public enum DialogueType { Type1, Type2, Type3, Type4, Type5, Type6, Type7 }
    /// <summary>
    /// Read only when the dialogue coroutine reaches GetSelectedDialogue, after any start delay, so
    /// a change made during that delay still takes effect.
    /// </summary>
    public DialogueType selectedDialogueType = DialogueType.Type1;  // По умолчанию выбран первый диалог

    // Ссылка на Animator
    public Animator area5animation;

    /// <summary>
    /// Set on the first Player entry and never cleared, so the dialogue and the animations run once
    /// per component instance.
    /// </summary>
    private bool hasTalked = false;

    /// <summary>
    /// The sets are chosen by DialogueType through GetSelectedDialogue and hold 11, 9, 10, 9, 9, 9
    /// and 1 lines for Type1 to Type7.
    /// </summary>
    private string[] dialogueLines1 = new string[]
    {
        "OOPS! LOOKS LIKE YOU’VE STUMBLED INTO THE VOID OF MY LAZINESS… I MEAN, CREATIVITY!",
        "HEY THERE, SHARP-EYED ADVENTURER!",
        "I SEE YOU’VE FOUND ONE OF THOSE ‘MYSTERIOUSLY EMPTY SPOTS’ IN THE GAME.",
        "DON’T WORRY—IT’S NOT A GLITCH… WELL, TECHNICALLY IT IS, BUT LET’S CALL IT AN ARTISTIC CHOICE FOR NOW.",
        "THE TRUTH IS, EVEN GODS OF GAME DEVELOPMENT NEED COFFEE BREAKS.",
        "OR MAYBE I JUST GOT DISTRACTED THINKING ABOUT HOW COOL THIS AREA COULD LOOK SOMEDAY.",
        "EITHER WAY, CONSIDER THIS A SNEAK PEEK AT MY WORK-IN-PROGRESS BRAIN: HALF-GENIUS, HALF-NAPPING.",
        "SO GO AHEAD, LAUGH AT ME—OR BETTER YET, COME BACK LATER TO SEE WHAT I’VE BUILT HERE.",
        "PROMISE, IT’LL BE EPIC(ALLY LESS EMPTY)!",
        "UNTIL THEN, ENJOY THE MINIMALIST VIBES AND PRETEND THIS WAS TOTALLY INTENTIONAL.",
        "— ZENVODOR, CHIEF PROCRASTINATOR & RELUCTANT GENIUS"
    };

    private string[] dialogueLines2 = new string[]
    {
    "NECROMANCER - GATEKEEPER OF PURGATORY: WELCOME TO ETERNITY, MORTAL. YOU ARE BUT A GRAIN OF SAND AT HELL'S THRESHOLD.",
    "NECROMANCER - GATEKEEPER OF PURGATORY: I GUARD THE GATES, AND NONE HAVE PASSED ME ALIVE. YOU ARE THE FIRST TO COME THIS FAR… BUT NOT FOR LONG.",
    "NECROMANCER - GATEKEEPER OF PURGATORY: YOUR BONES WILL BECOME PART OF THESE DUNES, YOUR MIND WILL FADE INTO THE WIND. SPEAK YOUR LAST WORDS BEFORE I RAISE THE DEAD.",
    "HARRIS: FEWER WORDS.",
    "NECROMANCER - GATEKEEPER OF PURGATORY: HA! YOU'LL HEAR THEM ANYWAY.",
    "NECROMANCER - GATEKEEPER OF PURGATORY: LOOK—THEY RISE. THOSE YOU HAVE KILLED. THOSE YOU HAVE FORGOTTEN. THEY COME FOR YOU.",
    "NECROMANCER - GATEKEEPER OF PURGATORY: I AM THEIR VOICE, THEIR JUDGE.",
    "NECROMANCER - GATEKEEPER OF PURGATORY: ARE YOU READY?",
    "HARRIS: JUST START."
    };

    private string[] dialogueLines3 = new string[]
    {
    "WHISPERING MONARCH: DO YOU HEAR THE WHISPERS? THE BOGS SPEAK YOUR NAME.",
    "WHISPERING MONARCH: I AM THE KING OF THE FORGOTTEN, AND MY VOICE AWAKENS THOSE WHO DROWNED IN SIN.",
    "WHISPERING MONARCH: YOU CAME HERE SEEKING A WAY OUT, BUT THERE IS ONLY DARKNESS… AND THE SOULS OF THE LOST.",
    "WHISPERING MONARCH: THEY KNOW YOUR FEARS. WHY SO QUIET, GUNSLINGER?",
    "HARRIS: WHISPERS DON’T KILL.",
    "WHISPERING MONARCH: OH, BUT THEY DROWN DEEPER THAN ANY BULLET.",
    "WHISPERING MONARCH: THEY SINK INTO YOUR MIND, INTO YOUR VERY SOUL.",
    "WHISPERING MONARCH: LOOK—SEE THE DEAD RISE FROM THE WATER. THEY CALL FOR YOU TO JOIN THEM.",
    "WHISPERING MONARCH: I OFFER ETERNITY… OR A TASTE OF IT. CHOOSE QUICKLY.",
    "HARRIS: THEN COME, AND FACE THE DEPTHS."
    };
    private string[] dialogueLines4 = new string[]
    {
    "ARCHITECT OF LAMENT: THIS WORLD IS MY DESIGN, EVERY GRAIN OF DUST HERE IS MY WILL.",
    "ARCHITECT OF LAMENT: YOU'RE AN ACCIDENT, A RANDOM STROKE IN MY PLANS.",
    "ARCHITECT OF LAMENT: I’VE BUILT TORTURE FOR SOULS STRONGER THAN YOURS, AND THEY’VE ALL BROKEN.",
    "ARCHITECT OF LAMENT: THIS PLACE WILL FALL, AND YOU WILL FALL WITH IT.",
    "ARCHITECT OF LAMENT: YOU THINK YOU CAN CHANGE YOUR DESTINY? YOU'RE JUST A SPECK IN MY SCHEME.",
    "HARRIS: DON'T CARE ABOUT YOUR SCHEME.",
    "ARCHITECT OF LAMENT: YOU'LL UNDERSTAND SOON ENOUGH. THE WALLS, THE TRAPS, THEY’RE MORE THAN JUST FANCY MACHINERY.",
    "ARCHITECT OF LAMENT: I’LL MAKE YOU RUN UNTIL YOU'RE NOTHING BUT DUST.",
    "ARCHITECT OF LAMENT: COME ON, LET'S SEE HOW FAR YOU CAN GO, MORTAL."
    };
    private string[] dialogueLines5 = new string[]
    {
    "CHRONOS OF REVELATION: I SEE YOU, HARRIS. YOUR PAST IS YOUR SHOTS, YOUR PRESENT IS YOUR STEPS, AND YOUR FUTURE IS YOUR END.",
    "CHRONOS OF REVELATION: TIME IS IN MY HANDS, AND IT OBEYS ME.",
    "CHRONOS OF REVELATION: THIS CITY IS MY PLAYGROUND, AND YOU’RE TRAPPED IN IT.",
    "CHRONOS OF REVELATION: WANT TO SEE HOW YOU DIE? I CAN SHOW YOU.",
    "HARRIS: DON'T CARE TO KNOW.",
    "CHRONOS OF REVELATION: YOUR WILL IS BLIND. I COULD SNAP MY FINGERS, AND YOU'D BE RIGHT BACK WHERE IT ALL STARTED.",
    "CHRONOS OF REVELATION: OR I COULD SHOW YOU THE GRAVE. TIME IS MY WEAPON. YOU CAN'T RUN FROM IT.",
    "CHRONOS OF REVELATION: TRY IF YOU WANT. YOU WON’T ESCAPE.",
    "HARRIS: YOU THINK YOU'VE GOT ALL THE TIME IN THE WORLD. WE'LL SEE ABOUT THAT."
    };
    private string[] dialogueLines6 = new string[]
    {
    "LORD OF THE FORGOTTEN: I WAS ONCE LIGHT, UNTIL GOD TURNED AWAY. NOW I AM THE COLD OF THESE ICE, THE SHADOW OF THESE SOULS.",
    "LORD OF THE FORGOTTEN: YOU CARRY YOUR SIN, AND I SEE IT IN YOUR EYES.",
    "LORD OF THE FORGOTTEN: THIS FROST IS MY VENGEANCE. I AM THE COLD YOU CAN'T ESCAPE.",
    "LORD OF THE FORGOTTEN: WHAT IS IT YOU'RE LOOKING FOR, GUNSLINGER? REDEMPTION?",
    "HARRIS: NOT INTERESTED IN REDEMPTION.",
    "LORD OF THE FORGOTTEN: THEN YOU’LL FIND NOTHING BUT COLD AND DARKNESS.",
    "LORD OF THE FORGOTTEN: I’LL BURY YOU UNDER ICE, JUST LIKE ALL WHO CROSSED ME.",
    "LORD OF THE FORGOTTEN: MY SWORD WILL BE THE END OF YOU. PREPARE YOURSELF.",
    "HARRIS: WE'LL SEE ABOUT THAT."
    };

    /// <summary>
    /// A single line, so with Type7 the label shows for textSpeed seconds, plus delayBeforeStart if
    /// enabled, and is then cleared.
    /// </summary>
    private string[] dialogueLines7 = new string[]
    {
    "YOU ARE NOT WORTHY YET."
    };

    private string[] dialogueLines8 = new string[]
    {
    "lksdhfs",
    "asd"
    };

    /// <summary>
    /// The lookup runs only when the inspector field is empty and only once, here; GameObject.Find
    /// returns active objects only, so an inactive or later-spawned target, or one without an
    /// Animator, leaves the field null and logs the error.
    /// </summary>
    void Start()
    {
        // Если animator не назначен через инспектор, попробуем найти объект в Hierarchy
        if (area5animation == null)
        {
            GameObject area5 = GameObject.Find("5thleveldemoV8"); // Ищем объект по имени
            if (area5 != null)
            {
                area5animation = area5.GetComponent<Animator>();  // Получаем компонент Animator
            }
        }

        // Проверяем, был ли найден Animator
        if (area5animation != null)
        {
            Debug.Log("Animator найден: " + area5animation.gameObject.name);
        }
        else
        {
            Debug.LogError("Animator не найден! Проверь, правильно ли указано имя объекта.");
        }
    }


    /// <summary>
    /// Both coroutines start in the same call, so the first line and the animation trigger begin
    /// together; a missing Animator skips only the animation part.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !hasTalked)
        {
            hasTalked = true;
            StartCoroutine(StartDialogue());

            // Триггер запускает предварительную анимацию
            if (area5animation != null)
            {
                area5animation.SetTrigger("Area5Anim");  // Запускаем предварительную анимацию через триггер

                // Запускаем корутину для активации основной анимации через заданную задержку
                StartCoroutine(StartBoolAnimationAfterTrigger());  // Запускаем анимацию после задержки
            }
            else
            {
                Debug.LogWarning("Animator не назначен на объект с диалогом!");
            }
        }
    }

    // Корутина для активации анимации с задержкой
    private IEnumerator StartBoolAnimationAfterTrigger()
    {
        yield return new WaitForSeconds(6.52f); // Ждём, когда предварительная анимация завершится 
        // Runs only when the Animator was present at entry; the bool is set once and nothing in
        // this class sets it back to false.
        area5animation.SetBool("isAnimating", true);  // Включаем основную анимацию через bool
    }

    /// <summary>
    /// Example with useDelayBeforeStart on, delayBeforeStart 1 and Type2: the first line appears at
    /// 1 s, each of the nine lines holds 2 s, and the label clears at 19 s.
    /// </summary>
    private IEnumerator StartDialogue()
    {
        if (useDelayBeforeStart)
        {
            yield return new WaitForSeconds(delayBeforeStart); // Задержка перед началом диалога
        }

        string[] selectedDialogueLines = GetSelectedDialogue();

        // An empty set would skip the loop and clear the label right after any start delay.
        for (int i = 0; i < selectedDialogueLines.Length; i++)
        {
            dialogueText.text = selectedDialogueLines[i];
            yield return new WaitForSeconds(textSpeed);
        }

        dialogueText.text = ""; // Убираем текст после завершения
    }

    private string[] GetSelectedDialogue()
    {
        switch (selectedDialogueType)
        {
            case DialogueType.Type1:
                return dialogueLines1;
            case DialogueType.Type2:
                return dialogueLines2;
            case DialogueType.Type3:
                return dialogueLines3;
            case DialogueType.Type4:
                return dialogueLines4;
            case DialogueType.Type5:
                return dialogueLines5;
            case DialogueType.Type6:
                return dialogueLines6;
            case DialogueType.Type7:
                return dialogueLines7;

            // Reached only for values outside the seven named members, such as an integer cast to
            // DialogueType, which then fall back to the first set.
            default:
                return dialogueLines1;
        }
    }
}
