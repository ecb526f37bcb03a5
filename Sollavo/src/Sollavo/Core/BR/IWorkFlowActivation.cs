
/*
 * Internal interface with one parameterless void method, visible only inside this assembly.
 */
namespace SOLLAVO.Core.BR
{
	internal interface IWorkFlowActivation
	{
		void WorkFlowActivation();
	}
}
