using System.Runtime.Serialization;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using System.Windows.Media;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// The kind of a graphic.
	/// </summary>
	[DataContract]
	public enum GraphicType
	{
		/// <summary>
		/// Member order matters for callers that store the numeric value.
		/// </summary>
		[System.Runtime.Serialization.EnumMember]
		Text,
		[System.Runtime.Serialization.EnumMember]
		Line,
		[System.Runtime.Serialization.EnumMember]
		Image
	}

	/// <summary>
	/// Since position does not allow a Z-order dimension, graphics are rendered bottom-up, lowest idx to highest idx.
	/// </summary>
	public interface IGraphic : IIdentifiable<int>, IHasSheetUniqueId
	{
		/// <summary>
		/// Tells callers which derived interface to cast to, such as ILineGraphic or IImageGraphic.
		/// </summary>
		GraphicType GraphicType { get; }
	}

	/// <summary>
	/// Represents a line graphic
	/// </summary>
	public interface ILineGraphic : IGraphic, IIdentifiable<int>, IHasSheetUniqueId
	{
		/// <summary>
		/// "From" point
		/// </summary>
		PointDimension From { get; set; }
		/// <summary>
		/// "To" point
		/// </summary>
		PointDimension To { get; set; }
		/// <summary>
		/// Line width (positive)
		/// </summary>
		Dimension Width { get; set; }
		/// <summary>
		/// Line color
		/// </summary>
		Color Color { get; set; }		
	}

	/// <summary>
	/// Represents an image graphic
	/// </summary>
	public interface IImageGraphic : IGraphic, IIdentifiable<int>, IHasSheetUniqueId
	{
		/// <summary>
		/// StartRow to EndCol give the cell span the image covers, while AdjustedPosition holds its
		/// placed rectangle.
		/// </summary>
		RectDimension AdjustedPosition { get; set; }

		int StartRow { get; set; }
		int EndRow { get; set; }
		int StartCol { get; set; }
		int EndCol { get; set; }

		/// <summary>
		/// Top-left corner. This is specified in coordinates of uniform points, i.e. the same value as in ImgPos attribute.
		/// This is to keep compatibility with Tablesaw. To convert top-left or other coordinates to twips, use pointsToPaper translation.
		/// </summary>
		PointDimension TopLeft { get; set; }

		Dimension Height { get; set; }
		Dimension Width { get; set; }

		/// <summary>
		/// Raw image bytes; format is not constrained here.
		/// </summary>
		byte[] Source { get; set; }
	}

	/// <summary>
	/// Raw image source information.
	/// </summary>
	public interface IRawImageSource
	{
		/// <summary>
		/// Image raw information.
		/// </summary>
		byte[] Source { get; set; }
		/// <summary>
		/// Is the image source depends on current calculation values (such as on barcodes)?
		/// This effects if the current raw source should updated after every calculation.
		/// </summary>
		bool IsDynamic { get; }
		/// <summary>
		/// Signals if new source is availalbe.
		/// </summary>
		bool HasNewSource { get; }
		/// <summary>
		/// Generates new source if is it dynamic.
		/// </summary>
		void Update();
	}
}
