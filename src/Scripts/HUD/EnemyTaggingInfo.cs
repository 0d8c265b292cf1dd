// How an enemy's tag looks: its text, icon, back plate and scale, and how long the tag fills (0: no timeout).
public class EnemyTaggingInfo
{
	public string text = string.Empty;
	public string image = string.Empty;
	public string back = string.Empty;
	public float backAlpha;
	public float timeout;
	public float scaleX = 1f;
	public float scaleY = 1f;

	public void Copy(EnemyTaggingInfo other)
	{
		if (other == null)
			return;
		text = other.text;
		image = other.image;
		back = other.back;
		backAlpha = other.backAlpha;
		timeout = other.timeout;
		scaleX = other.scaleX;
		scaleY = other.scaleY;
	}

	public override bool Equals(object obj)
	{
		EnemyTaggingInfo other = obj as EnemyTaggingInfo;
		return other != null && text == other.text && image == other.image && back == other.back && backAlpha == other.backAlpha
			&& timeout == other.timeout && scaleX == other.scaleX && scaleY == other.scaleY;
	}

	public override int GetHashCode()
	{
		return (text + "|" + image).GetHashCode();
	}

	public static EnemyTaggingInfo UnknownEnemy()
	{
		return new EnemyTaggingInfo { text = "?", image = "tag_unknown", scaleX = 40f, scaleY = 40f };
	}

	// A special target (marked in red) is shown always; other taggings show it while aimed at.
	public static EnemyTaggingInfo SpecialEnemy(TaggingType taggingType)
	{
		return new EnemyTaggingInfo { image = "tag_special", back = "tag_back", backAlpha = 1f, timeout = taggingType == TaggingType.TAGGING_SCOPE ? 1f : 0f, scaleX = 48f, scaleY = 48f };
	}

	public static EnemyTaggingInfo NormalEnemy(TaggingType taggingType)
	{
		return new EnemyTaggingInfo { image = "tag_enemy", timeout = taggingType == TaggingType.TAGGING_SCOPE ? 1f : 0f, scaleX = 40f, scaleY = 40f };
	}
}
