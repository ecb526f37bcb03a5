/*
 * Declares three enums with explicit values, naming the cache contexts, the kinds of cached system
 * object and the keys of global objects.
 */
namespace SOLLAVO.Core.Cache
{
	public enum CacheContexts
	{
		User = 0,
		ShellSystem = 1,
		BusinessModule = 2,
		Company = 3,
	}

	public enum CacheSystemObject
	{
		BusinessObject = 0,
		ModuleApp = 1,
		User = 2,
	}

	public enum GlobalObjectKeys
	{
		AllModulesAllowed = 0,
		AllEntitiesAllowed = 1,
	}

}
