/// <summary>
/// Describes one rules picture to load: its page index, asset path and suits.
/// </summary>
public class RulesImageData
{
	public int IndexPicture;

	public string PicturePath;

	public string[] Suits;
}
