/*
 * Keeps Products in insertion order in an ArrayList, with index access and a single stored cursor
 * for iteration.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace IxleVik
{
    [Guid("B1A0A02C-9CCD-11DE-BFA8-EF1356D89593"),
        ComVisible(true),
        Serializable]
    public class ProductCollection : IProductCollection
    {
        #region IProductCollection Members

        private ArrayList moProducts;
        /// <summary>
        /// Cursor shared by FirstProduct and NextProduct, so only one iteration per collection can
        /// run at a time.
        /// </summary>
        private int iCounter;

        public ProductCollection()
        {
            this.moProducts = new ArrayList();
            this.iCounter = 0;
        }

        public Product FirstProduct()
        {
            // Resets the cursor; an empty collection returns null.
            this.iCounter = 0;

            if (this.moProducts.Count > this.iCounter)
                return (Product)this.moProducts[this.iCounter];
            else
                return null;
        }

        public Product NextProduct()
        {
            // Advances before reading, so on a fresh collection the first call returns the second
            // item; start with FirstProduct. Past the end it returns null, and further calls stay
            // null until FirstProduct resets the cursor.
            this.iCounter++;

            if (this.moProducts.Count > this.iCounter)
                return (Product)this.moProducts[this.iCounter];
            else
                return null;
        }

        public int Count()
        {
            return this.moProducts.Count;
        }

        public Product GetProduct(int iIndex)
        {
            // Out-of-range indexes, including negative ones, return null instead of throwing.
            if (iIndex >= 0 && iIndex < this.moProducts.Count)
                return (Product)this.moProducts[iIndex];
            else
                return null;
        }

        public void AddProduct(Product prod)
        {
            this.moProducts.Add(prod);
        }

        #endregion
    }
}
