using System;
using Game.Characters;

/// <summary>
/// The player's character: its mood and the atlas names of its parts, all saved.
/// </summary>
public static class UserCharacter
{
    static readonly SavedValue<int> _emotion = new("character_emotion", (int)CharacterAnimation.Stay);
    static readonly SavedValue<string> _head = new("character_head", "head_01");
    static readonly SavedValue<string> _tors = new("character_tors", "body_01");
    static readonly SavedValue<string> _legs = new("character_legs", "body_01");

    /// <summary>
    /// The mood's boost lasts until this date.
    /// </summary>
    public static readonly SavedValue<DateTime> EmotionBoostDate = new("character_emotion_boost", DateTime.MinValue);

    public static CharacterAnimation Emotion { get => (CharacterAnimation)_emotion.value; set => _emotion.value = (int)value; }
    public static string Head { get => _head.value; set => _head.value = value; }
    public static string Tors { get => _tors.value; set => _tors.value = value; }
    public static string Legs { get => _legs.value; set => _legs.value = value; }
}
