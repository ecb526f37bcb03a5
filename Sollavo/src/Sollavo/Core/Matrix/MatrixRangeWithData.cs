namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// A range of cells together with the data that all of them share.
	/// </summary>
	public class MatrixRangeWithData<T>
	{
		public MatrixRangeWithData(MatrixRange range, T data)
		{
			Range = range;
			Data = data;
		}

		public MatrixRange Range { get; }

		public T Data { get; set; }

		public override string ToString()
		{
			return Range + ": " + Data;
		}
	}
}
