/*
 * Builds seven 32x32 WPF Image elements, each showing a PNG from this assembly's Images folder,
 * and keeps them in static read-only fields. SimpleMessageBox picks one of these fields for its
 * ContentIcon based on the icon value it is given.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Sollavo.IntelliForms.BaseModels.UI
{
	/// <summary>
	/// Shared 32x32 icons loaded from this assembly's Images resources. One WPF Image element can
	/// sit in only one visual tree at a time.
	/// </summary>
	public static class DialogIcons
	{
		/// <summary>
		/// The relative URI names the assembly and then the component path, so the PNG is found in
		/// this assembly's resources whichever assembly's code reads the field.
		/// </summary>
		public static readonly Image Question = new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri("/Sollavo.IntelliForms.BaseModels;component/Images/MsgQuestion.png", UriKind.Relative)) };
		public static readonly Image Information = new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri("/Sollavo.IntelliForms.BaseModels;component/Images/MsgInformation.png", UriKind.Relative)) };
		public static readonly Image Exclamation = new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri("/Sollavo.IntelliForms.BaseModels;component/Images/MsgExclamation.png", UriKind.Relative)) };
		public static readonly Image Lightning = new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri("/Sollavo.IntelliForms.BaseModels;component/Images/MsgLightning.png", UriKind.Relative)) };
		public static readonly Image Error = new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri("/Sollavo.IntelliForms.BaseModels;component/Images/MsgError.png", UriKind.Relative)) };
		public static readonly Image Warning = new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri("/Sollavo.IntelliForms.BaseModels;component/Images/MsgWarning.png", UriKind.Relative)) };
		/// <summary>
		/// No SimpleMessageBoxIcon value selects User, while each of the other six fields matches
		/// one icon case.
		/// </summary>
		public static readonly Image User = new Image { Height = 32, Width = 32, Source = new BitmapImage(new Uri("/Sollavo.IntelliForms.BaseModels;component/Images/UserGray.png", UriKind.Relative)) };
	}
}
