/*
 * Opens a PDF with PdfSharp and joins the raw streams referenced by every "/SuperForm" entry into
 * one string. It then parses that string as XML made of form, page, text and data elements, and
 * answers page, field and value queries from the result. LoadSTFForm must succeed before any query
 * runs, because the queries read _STFData. A failed load resets _modDate but keeps the XML from an
 * earlier successful load.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Advanced;
using System.Windows.Forms;

namespace MELRILIX.SuperformsConversion
{
  public class STFReader
  {
    private XmlDocument _STFData;
    private  byte[] buf;
    private string _STFName;
    private string _modDate;

    public STFReader()
    {
      this.buf = new byte[102400];
    }

   //converts a STF form to an Xml document
    public XmlDocument GetSTFFormXml(string STFFormPath)
    {
        XmlDocument xmlDocument;
		 
        try
        {
          // Returns the loaded document, or an empty XmlDocument if loading fails. The Diag4,
          // Error6 and Error7 exceptions are shown in a message box here instead of being passed
          // to the caller.
          if (LoadSTFForm(STFFormPath)) {
			  xmlDocument = this._STFData;
          }
          else {
			  xmlDocument = new XmlDocument();
          }
        }
        catch (Exception err)
        {
          MessageBox.Show(err.Message);
          xmlDocument = new XmlDocument();
        }

        return xmlDocument;
     }

    /// <summary>
    /// Returns false only when the PDF cannot be opened. Past that point it either returns true or
    /// throws an exception whose message is "Diag4", "Error7" or "Error6"; ProcessForms checks for
    /// exactly these messages.
    /// </summary>
    public bool LoadSTFForm(string STFFormPath)
    {
       PdfDocument doc = null;
			 // Reset so that a file without a /ModDate entry does not keep the date from the
			 // previous file.
			 _modDate = null;
       try
       {
				   doc = PdfReader.Open(STFFormPath);
		   }
		   catch
		   {
           return false;
       }
       bool doFileReplaceFail = false;
       System.Text.StringBuilder returnData = new StringBuilder();
       try
			 {
         PdfObject[] pdfObjects = doc.Internals.AllObjects;
         // Stream data from every SuperForm reference is appended in object order. If several
         // dictionaries carry /ModDate, the last one found sets the date.
         foreach (PdfObject pdfO in pdfObjects)
         {
           PdfDictionary superFormElement = pdfO as PdfDictionary;
           if (superFormElement != null)
           {
             if (superFormElement.Elements.ContainsKey("/SuperForm"))
             {
               // The object is resolved through its reference, not by position in the full
               // object list.
               PdfDictionary sfElement = ((PdfReference)superFormElement.Elements["/SuperForm"]).Value as PdfDictionary;
               if (sfElement != null && sfElement.Stream != null)
               {
                 if (sfElement.Stream.Value != null)
                 {
                   byte[] byteReturnData = sfElement.Stream.UnfilteredValue;
                   int len = byteReturnData.Length;
                   char[] charReturnData = new char[len];
                   for (int i = 0; i < len; i++)
                   {
                     byte b = byteReturnData[i] ;
                     // Each byte becomes the char with the same code, so 0x41 becomes 'A'; zero
                     // bytes become char 183 instead.
                     if (b == 0)
                     {
						 b = 183;
                     }
                     
                     charReturnData[i] = (char)b;
                   }
                   returnData.Append(charReturnData);
                 } 
               }
             }
             if (superFormElement.Elements.ContainsKey("/ModDate"))
             {
               _modDate = superFormElement.Elements["/ModDate"].ToString();
             }
           }
         }
         doc.Close();
         if (returnData.Length == 0)
         {
           throw (new Exception("Diag4"));
         }
         returnData = returnData.Replace("\n", "\r\n");

         // The length is saved here so the next step can tell whether Replace removed anything.
         int start = returnData.Length;
 				 
				 returnData = returnData.Replace("<!DOCTYPE form SYSTEM \"http://files.stf.com/dtd/xml_pdf_form.dtd\">", "");
				 // The length only shrinks when the first DOCTYPE line was found and removed; in
				 // that case the flag is set and Error7 is thrown.
				 if (start > returnData.Length)
				 {
           doFileReplaceFail = true;
				   throw (new Exception("Error7"));
				 } 
				 returnData = returnData.Replace("<!DOCTYPE form SYSTEM \"http://files.stf.com/dtd/xml_pdf_form_2.dtd\">", "");
				 // StringBuilder.Replace changes the builder itself, so these calls need no
				 // assignment.
				 returnData.Replace((char)0x2, ' '); // ^b changed to a space
         returnData.Replace((char)0x17, ' '); // end of block changed to a space

         this._STFData = new XmlDocument();
         // With no resolver, parsing fetches no external DTD or entity.
         this._STFData.XmlResolver = null;
         this._STFData.LoadXml(returnData.ToString());
         // STFExtractModDate returns "" only when this name is empty. Otherwise it returns
         // _modDate, which is null when the PDF had no /ModDate.
         this._STFName = STFFormPath;
         return true;
      }
      catch (Exception err)
      {
				// Error7 and Diag4 are rethrown unchanged, and any other failure, such as
				// malformed XML, is replaced by Error6.
				if (doFileReplaceFail)
				{
					throw;
				}
				if (err.Message == "Diag4")
				{
					throw;
				}
				else
				{ 
  		    throw(new Exception("Error6"));
    	  }
  		}
    }

    public string STFExtractModDate()
    {
      if (this._STFName == string.Empty)
      {
        return "";
      }
      return this._modDate;
    }
    
    public int GetPageCount()
    {
      XmlNodeList childNodes;

      if (this._STFData.SelectNodes("/form/page") != null)
      {
        childNodes = this._STFData.SelectNodes("/form/page");
        return childNodes.Count;
      }
      else
      {
        return 0;
      }
    }

    /// <summary>
    /// Adds up the text elements across all pages.
    /// </summary>
    public int GetFieldCount()
    {

      if (this._STFData.SelectNodes("/form/page") != null)
      {
        XmlNodeList pageNodes = this._STFData.SelectNodes("/form/page");
        int fields = 0;
        foreach (XmlNode pageNode in pageNodes)
        {
          XmlNodeList textNodes = pageNode.SelectNodes("./text");
          fields = fields + textNodes.Count;
        }
        return fields;
      }
      else
      {
        return 0;
      }
    }

    public string GetFormID()
    {
      string rValue;

      if (this._STFData.SelectSingleNode("/form/@ref") != null)
      {
        rValue = this._STFData.SelectSingleNode("/form/@ref").Value;
        return rValue;
      }
      else { 
        return "";
      }
    }
 
    /// <summary>
    /// Pages are found by their ref attribute, so page 3 matches ref "pg3".
    /// </summary>
    public XmlNode GetPage(int pageNumber)
    {
      if (this._STFData.SelectSingleNode("/form/page[@ref = \"pg" + pageNumber.ToString() + "\"]") != null)
      {
        return this._STFData.SelectSingleNode("/form/page[@ref = \"pg" + pageNumber.ToString() + "\"]");
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Returns 0 for a missing page. ProcessForm relies on this to skip to the next page when it
    /// looks for superinstruction pages.
    /// </summary>
    public int GetFieldCountForPage(int pageNumber)
    {
      if (this._STFData.SelectSingleNode("/form/page[@ref = \"pg" + pageNumber.ToString() + "\"]") != null)
      {
        XmlNodeList nodes = this._STFData.SelectNodes("/form/page[@ref = \"pg" + pageNumber.ToString() + "\"]/text");
        return nodes.Count;
      }
      else
      {
        return 0;
      }
    }

    public string FindData(string xPath)
    {
      if (this._STFData.SelectSingleNode(xPath) != null)
      {
        return this._STFData.SelectSingleNode(xPath).Value;
      }
      else
      {
        return "";
      }
    }

    /// <summary>
    /// page is a full ref such as "pg2". A missing page, field or data text makes SelectSingleNode
    /// return null, and the resulting exception is caught here and turned into "". AddSTFData then
    /// ignores that blank value.
    /// </summary>
    public string GetData(string page, string box)
    {
      try
      {
        string rValue = this._STFData.SelectSingleNode("/form/page[@ref = \"" + page + "\"]/text[@ref = \"" + box + "\"]/data/text()").Value;
        if (rValue != null)
        {
          return rValue;
        }
        else
        {
          return  "";
        }
      }
      catch
      {
        return  "";
      }
    }
  }
}
