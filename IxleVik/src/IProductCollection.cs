/*
 * COM-visible contract for an ordered list of Product objects, walked by cursor (first, then next)
 * or by index, and appended to.
 */
using System;
using System.Runtime.InteropServices;

namespace IxleVik
{
	[Guid("BECD9315-913B-49fb-B15B-3554C29AAA1A")]
	[ComVisible(true)]
	public interface IProductCollection
	{
        Product FirstProduct();
        Product NextProduct();
        int Count();
        Product GetProduct(int iIndex);
        void AddProduct(Product prod);
	}
}
