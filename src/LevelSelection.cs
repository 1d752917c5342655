using UnityEngine;

/// <summary>
/// Lives on the GameManager object. GameManager turns it on in mission mode and off in free mode.
/// </summary>
public class LevelSelection : MonoBehaviour {
}
