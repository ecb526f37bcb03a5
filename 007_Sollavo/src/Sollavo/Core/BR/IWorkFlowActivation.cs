using SOLLAVO.Core.BusinessObjects.Db;

namespace SOLLAVO.Core.BR
{
	internal interface IWorkFlowActivation
	{
		void WorkFlowActivation();
	}
}
