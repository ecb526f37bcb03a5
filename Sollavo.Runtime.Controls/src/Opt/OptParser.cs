using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Opt
{
	/// <summary>
	/// Runs a command line: the first word names the command (see CommandAttribute), words that
	/// start with '-' are its options, the other words fill its arguments in order, and the words
	/// left over are handed to Execute. A malformed line throws ArgumentException before the
	/// command runs. "help" lists the commands, "help name" describes one.
	/// </summary>
	public static class OptParser
	{
		private const string HelpCommandName = "help";

		private static ILineWriter _output = new ConsoleLineWriter();

		/// <summary>
		/// Where help is written; the console unless set.
		/// </summary>
		public static ILineWriter Output
		{
			get { return _output; }
			set { _output = value ?? new ConsoleLineWriter(); }
		}

		/// <summary>
		/// Creates the command the line names, lets initialize prepare it (for example set its
		/// Context), sets its options and arguments from the line and executes it.
		/// </summary>
		public static void ExecuteCommand(IEnumerable<string> args, Action<ICommand> initialize)
		{
			var words = (args ?? Enumerable.Empty<string>()).ToList();
			if (words.Count == 0)
				throw new ArgumentException("No command given.");

			var commandType = CommandAttribute.LocateCommand(words[0]);
			if (commandType == null)
			{
				if (string.Equals(words[0], HelpCommandName, StringComparison.OrdinalIgnoreCase))
				{
					WriteHelp(words.Skip(1).FirstOrDefault());
					return;
				}
				throw new ArgumentException(string.Format("Unknown command '{0}'.", words[0]));
			}

			var command = (ICommand)Activator.CreateInstance(commandType);
			if (initialize != null)
				initialize(command);

			var remaining = Parse(command, words.Skip(1));
			command.Execute(remaining);
		}

		/// <summary>
		/// Sets the command's options and arguments from the words and returns the words that no
		/// argument took.
		/// </summary>
		private static string[] Parse(ICommand command, IEnumerable<string> words)
		{
			var type = command.GetType();
			var options = OptionsOf(type);
			var arguments = ArgumentsOf(type);
			var given = new HashSet<PropertyInfo>();
			var remaining = new List<string>();
			var nextArgument = 0;

			var queue = new Queue<string>(words);
			while (queue.Count > 0)
			{
				var word = queue.Dequeue();
				if (IsOption(word))
				{
					Tuple<PropertyInfo, OptionAttribute> option;
					if (!options.TryGetValue(word, out option))
						throw new ArgumentException(string.Format("Unknown option '{0}' for command '{1}'.", word, CommandAttribute.GetName(type)));

					var property = option.Item1;
					if (option.Item2 is BooleanOptionAttribute)
					{
						property.SetValue(command, true);
						continue;
					}

					if (queue.Count == 0)
						throw new ArgumentException(string.Format("Option '{0}' needs a value.", word));
					var value = queue.Dequeue();

					if (option.Item2 is IntegerOptionAttribute)
					{
						int number;
						if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
							throw new ArgumentException(string.Format("Option '{0}' needs a whole number, not '{1}'.", word, value));
						property.SetValue(command, number);
					}
					else
					{
						property.SetValue(command, value);
					}
					continue;
				}

				if (nextArgument < arguments.Count)
				{
					var argument = arguments[nextArgument++];
					argument.Item1.SetValue(command, word);
					given.Add(argument.Item1);
				}
				else
				{
					remaining.Add(word);
				}
			}

			var missing = arguments.FirstOrDefault(a => !a.Item2.Optional && !given.Contains(a.Item1));
			if (missing != null)
				throw new ArgumentException(string.Format("Missing argument '{0}' for command '{1}'.", missing.Item2.Name ?? missing.Item1.Name, CommandAttribute.GetName(type)));

			return remaining.ToArray();
		}

		/// <summary>
		/// A word is an option when it starts with '-' and is not a number ("-5" is a value).
		/// </summary>
		private static bool IsOption(string word)
		{
			double number;
			return word.Length > 1 && word[0] == '-'
				&& !double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		private static Dictionary<string, Tuple<PropertyInfo, OptionAttribute>> OptionsOf(Type type)
		{
			var options = new Dictionary<string, Tuple<PropertyInfo, OptionAttribute>>(StringComparer.Ordinal);
			foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				foreach (var option in property.GetCustomAttributes<OptionAttribute>(true))
					options[option.Name] = Tuple.Create(property, option);
			}
			return options;
		}

		private static List<Tuple<PropertyInfo, ArgumentAttribute>> ArgumentsOf(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Select(p => Tuple.Create(p, p.GetCustomAttribute<ArgumentAttribute>(true)))
				.Where(a => a.Item2 != null)
				.OrderBy(a => a.Item2.OrderIndex)
				.ToList();
		}

		private static void WriteHelp(string commandName)
		{
			if (string.IsNullOrEmpty(commandName))
			{
				foreach (var type in CommandAttribute.LocateAllCommands().OrderBy(t => CommandAttribute.GetName(t), StringComparer.OrdinalIgnoreCase))
					Output.WriteLine(string.Format("{0,-16} {1}", CommandAttribute.GetName(type), DescriptionOf(type)));
				return;
			}

			var commandType = CommandAttribute.LocateCommand(commandName);
			if (commandType == null)
			{
				Output.WriteErrorLine(string.Format("Unknown command '{0}'.", commandName));
				return;
			}

			var arguments = ArgumentsOf(commandType);
			var usage = CommandAttribute.GetName(commandType)
				+ string.Concat(arguments.Select(a => a.Item2.Optional ? " [" + a.Item2.Name + "]" : " <" + a.Item2.Name + ">"))
				+ (OptionsOf(commandType).Any() ? " [options]" : string.Empty);
			Output.WriteLine(usage);
			Output.WriteLine("  " + DescriptionOf(commandType));
			foreach (var argument in arguments)
				Output.WriteLine(string.Format("  {0,-20} {1}", argument.Item2.Name, DescriptionOf(argument.Item1)));
			foreach (var group in OptionsOf(commandType).GroupBy(o => o.Value.Item1))
				Output.WriteLine(string.Format("  {0,-20} {1}", string.Join(", ", group.Select(o => o.Key)), DescriptionOf(group.Key)));
		}

		private static string DescriptionOf(MemberInfo member)
		{
			var description = member.GetCustomAttribute<DescriptionAttribute>(true);
			return description == null ? string.Empty : description.Description;
		}

		private class ConsoleLineWriter : ILineWriter
		{
			public void WriteLine(string line)
			{
				Console.WriteLine(line);
			}

			public void WriteErrorLine(string line)
			{
				Console.Error.WriteLine(line);
			}
		}
	}
}
