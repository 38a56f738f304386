/*
 * Editor-created asset holding one playable character's identity, movement numbers, description
 * text and the sprite-library labels for each body part.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Character", menuName = "Playable Character")]
public class Data_Character : ScriptableObject
{
    [Header("Identity")]
    public string Name;
    public string Role;
    public Sprite HeadSprite;

    [Header("Attributs")]
    public float SpeedWalk;
    public float SpeedRun;
    public float Stamina;

    [Header("Description")]
    [TextArea(0,5)]
    public string Bonus;
    [TextArea(0,5)]
    public string Malus;

    /// <summary>
    /// Each label is passed to SpriteResolver.SetCategoryAndLabel for the matching limb, so it must
    /// exist in that limb's current category.
    /// </summary>
    [Header("Body's parts' Labels")]
    public string _Head;
    public string _Body;
    public string _LeftArm;
    public string _RightArm;
    public string _LeftLeg;
    public string _RightLeg;
}
