/// <summary>
/// Maps a score to a title through rising thresholds, each an exclusive upper bound: 149 gives Cat
/// Sitter, 150 gives Cat Lady, and 666 or more gives Purrfect Spinster.
/// </summary>
public class Rank {

	public string GetRank (int score) {
		if (score < 50) {
			return "Cat Curious";
		} else if (score < 150) {
			return "Cat Sitter";
		} else if (score < 300) {
			return "Cat Lady";
		} else if (score < 450) {
			return "Crazy Cat Lady";
		} else if (score < 600) {
			return "Spinster";
		} else if (score < 666) {
			return "Queen of the Spinsters";
		}
		return "Purrfect Spinster";
	}
}
