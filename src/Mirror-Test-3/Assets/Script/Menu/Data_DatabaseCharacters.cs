/*
 * Asset listing the characters; an entry's array index is its model number.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Characters Database", menuName = "Characters Database")]
public class Data_DatabaseCharacters : ScriptableObject
{
    public Data_Character[] DatabaseCharacter;
}
