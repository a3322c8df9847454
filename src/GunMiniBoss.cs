using UnityEngine;

/// <summary>
/// The mini boss's copy of Gun: fires and switches off exactly as Gun does; only owner is retyped
/// to CowboyMiniBoss.
/// </summary>
public class GunMiniBoss : Gun
{
    // Ссылка на ковбоя-босса, владеющего оружием
    public new CowboyMiniBoss owner;
}
