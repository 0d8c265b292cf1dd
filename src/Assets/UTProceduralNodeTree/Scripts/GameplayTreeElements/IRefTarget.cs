public interface IRefTarget
{
	void ExternalRefMoved(ExternalVariable externalVar);
}
