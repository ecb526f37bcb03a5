/*
 * Holds a settable function that resolves a uniform id to a cell; without an access modifier the
 * interface is internal to its assembly.
 */
using System;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	interface ICellTrampoline
	{
		Func<IUniformId, ICell> Trampoline { get; set; }
	}
}
