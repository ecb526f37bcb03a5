/*
 * Carries the display settings a command view is built from; Priority starts at -1 so the view is
 * placed by insertion order, and unset flags such as ShowCaption stay false when copied.
 */
using System.Windows.Controls;

namespace Sollavo.Runtime.Windows
{
	public class SollavoCommandPresentation : ICommandPresentation
	{
		public SollavoCommandPresentation(string name)
		{
			Name = name;
			Priority = -1;
		}

		public string Name {get;set;}

		public Image Icon {get;set;}

		public string Caption   {get;set;}

		public string ToolTip   {get;set;}

		public bool Checkable   {get;set;}

		public bool Checked {get;set;}

		public bool Visible { get; set; }

		public bool IsSeparator {get;set;}

		public double Priority {get;set;}

		public bool ShowCaption {get;set;}

		public bool ShowIcon    {get;set;}
	}
}
