/*
 * Supplies a binding id and a data context that is retrieved as whatever type T the caller
 * chooses.
 */
namespace Sollavo.Runtime.Controls.Primitives                
{                                                        
	public interface IDataContextProvider                
	{                                                    
		int BindingId { get; }                           
		T   GetDataContext<T>();                         
	}                                                    
}
