// Segment memberships set by hand (support, tests of a segment's offers) that hold over the segments' conditions and
// are kept in the save ("UsersSegmentation.Overrides").
public class UserSegmentationPersistentOverrides
{
	private const string SaveKey = "UsersSegmentation.Overrides";

	private readonly XmlDictionary<string, bool> _overrides;

	public UserSegmentationPersistentOverrides()
	{
		_overrides = StorageHelper.ReadXml(SaveKey, new XmlDictionary<string, bool>());
	}

	public bool TryGetOverride(string segmentId, out bool inSegment)
	{
		return _overrides.TryGetValue(segmentId, out inSegment);
	}

	public void SetOverride(string segmentId, bool inSegment)
	{
		_overrides[segmentId] = inSegment;
		StorageManagerCached.WriteCached(SaveKey, _overrides);
	}
}
