namespace Sollavo.Runtime.Calculation.Values.Arrays;

using System;

using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

/// <summary>
/// Class CellDataArray.
/// </summary>
/// <seealso cref="Sollavo.Runtime.Calculation.Values.Arrays.CellDataArrayBase" />
/// <seealso cref="Sollavo.Runtime.ICellDataArray" />
public class CellDataArray : CellDataArrayBase, ICellDataArray
{
	/// <summary>
	/// The calculation node that receives change and override notices and holds the dirtiness flags
	/// checked in ArrayEquals.
	/// </summary>
	private readonly CalculationNode _node;
	private IValueArrayIndirectReference? _indirectReference;

	/// <summary>
	/// Initializes a new instance of the <see cref="CellDataArray" /> class.
	/// </summary>
	/// <param name="node">The node.</param>
	/// <param name="inner">The inner.</param>
	public CellDataArray(CalculationNode node, IValueArray inner) : base(inner)
	{
		_node = node;
	}

	/// <summary>
	/// Gets the uniform id of container, or <c>null</c> if the container does not exist currently.
	/// </summary>
	/// <value>The container uniform id.</value>
	/// <remarks>The container uniform id is derived from the ObjectId (e.g, function context), which is not guaranteed
	/// to not be null, e.g., when a new child template is being generated to resolve a new data source or a 'for each' 
	/// block and a reference is used within a header or footer region of the block template. </remarks>
	public override IUniformId? ContainerUniformId => _node.CalcElement.FunctionContext.UniformId;

	/// <summary>
	/// Gets or sets this array's indirect reference, if present.
	/// </summary>
	public IValueArrayIndirectReference IndirectReference
	{
		// Created lazily on first read and kept for later reads.
		get => _indirectReference ??= new IndirectArrayRef { Array = this };
		set
		{
			// It can only be replaced after a first read has created one; setting it earlier
			// throws.
			if (_indirectReference == null)
				throw new NotSupportedException("Did we expect this?");
			_indirectReference = value;
		}
	}

	/// <summary>
	/// Verifies that the two arrays are equal, handles caching some dirtiness cases
	/// </summary>
	/// <param name="other">Other array to compare.</param>
	/// <returns><c>true</c> if arrays are equal, otherwise <c>false</c></returns>
	public override bool ArrayEquals(IValueArray other)
	{
		// While the node is marked to skip comparison, or was dirtied by a reference, the arrays
		// always count as different so that dependants are recalculated.
		if (_node.IgnoreArrayComparison || _node.WasDirtiedByReference)
			return false;
		return base.ArrayEquals(other);
	}

	/// <summary>
	/// Notifies the changed.
	/// </summary>
	/// <param name="pos">The position.</param>
	public override void NotifyChanged(MatrixPos pos)
	{
		// Passes the changed position on to the node and marks it as changed.
		_node.SetChanged(true, pos);
	}

	/// <summary>
	/// Called when the override status changes for a cell.
	/// </summary>
	/// <param name="pos">Cell position</param>
	public override void OnOverrideChanged(MatrixPos pos)
	{
		// An override can change a value without going through the normal compare path, so
		// comparison is switched off.
		_node.SetIgnoreArrayComparison();
	}

	/// <summary>
	/// Called when a value has been entered to a cell.
	/// </summary>
	/// <param name="pos">Cell position</param>
	public override void OnEnteredValueChanged(MatrixPos pos)
	{
		// Entered values are treated the same as overrides and also switch comparison off.
		_node.SetIgnoreArrayComparison();
	}
}
