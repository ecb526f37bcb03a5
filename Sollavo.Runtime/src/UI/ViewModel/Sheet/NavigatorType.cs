using System;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// A kind of element navigator that a sheet's navigation services hand out. Parts add their
	/// own kinds (each with its own id); two kinds are the same when their ids are.
	/// </summary>
	public class NavigatorType : IEquatable<NavigatorType>
	{
		public static readonly NavigatorType Tab = new NavigatorType { Id = new Guid("{0B6E3E59-3A5C-4F0C-9D0B-2C7C3E1A6F11}"), Name = "Tab" };

		public Guid Id { get; set; }

		public string Name { get; set; }

		public bool Equals(NavigatorType other)
		{
			return other != null && other.Id == Id;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as NavigatorType);
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
