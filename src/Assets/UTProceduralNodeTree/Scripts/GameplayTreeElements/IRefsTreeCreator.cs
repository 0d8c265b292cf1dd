using System.Collections.Generic;

public interface IRefsTreeCreator
{
	List<IDummiesStorage> GetStorages();
}
