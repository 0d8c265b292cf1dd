namespace zenmetor.Gluon
{
	/** Marks an object that the serializer sends with its type name ("@customType"), so that a custom game
	 * server, which has no access to the game's assemblies, can read it back into a registered type. */
	public interface IJsonSerializable
	{
	}
}
