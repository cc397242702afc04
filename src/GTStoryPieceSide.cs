/// <summary>
/// The display a story piece is shown on (see GTStory).
/// </summary>
public enum GTStoryPieceSide {
	LEFT,
	MIDDLE,
	RIGHT
}
