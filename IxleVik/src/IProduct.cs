/*
 * COM-visible contract for a registration record: check, read and write named string attributes,
 * and enumerate attribute names and values by index up to a count.
 */
using System;
using System.Runtime.InteropServices;



namespace IxleVik
{
    [Guid("CA4B5993-4CCF-4d2a-8687-6D7612CC136C"),
    ComVisible(true)]
    public interface IProduct
    {
        bool HasAttribute(string sAttribute);
        string GetAttribute(string sAttribute);
        void SetAttribute(string sAttribute, string val);
        int Count();
        string AttributeName(int iIndex);
        string AttributeValue(int iIndex);
    }
}
