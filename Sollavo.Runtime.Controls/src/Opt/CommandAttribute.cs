using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Opt
{
	/// <summary>
	/// Names a command class (an ICommand) for the command line: the first word of a line picks
	/// the command whose name it is, ignoring case.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class CommandAttribute : Attribute
	{
		public CommandAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>
		/// Every concrete command class with a CommandAttribute in the loaded assemblies that use
		/// this library. Types of an assembly that cannot be loaded are passed over.
		/// </summary>
		public static IEnumerable<Type> LocateAllCommands()
		{
			var optAssembly = typeof(ICommand).Assembly;
			var optName = optAssembly.GetName().Name;
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a == optAssembly || a.GetReferencedAssemblies().Any(r => r.Name == optName))
				.SelectMany(LoadableTypes)
				.Where(t => t.IsClass && !t.IsAbstract && typeof(ICommand).IsAssignableFrom(t) && GetName(t) != null)
				.ToList();
		}

		/// <summary>
		/// The command class named name, or null when there is none.
		/// </summary>
		public static Type LocateCommand(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			return LocateAllCommands().FirstOrDefault(t => string.Equals(GetName(t), name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The command name of a command class, or null when it has none.
		/// </summary>
		public static string GetName(Type commandType)
		{
			try
			{
				var attribute = commandType.GetCustomAttribute<CommandAttribute>(false);
				return attribute == null ? null : attribute.Name;
			}
			catch (Exception e) when (e is TypeLoadException || e is System.IO.FileNotFoundException)
			{
				return null;
			}
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}
	}
}
