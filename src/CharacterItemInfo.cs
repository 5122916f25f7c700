/*
 * Holds a character's name and its equipped power-ups keyed by int, which stays null until
 * assigned.
 */
using System.Collections.Generic;

public class CharacterItemInfo
{
    public string Name;
    public Dictionary<int, PowerUp> EquippedPowerUps = null;
}
