using System;
using System.Xml.XPath;

/*
 * This object performs the cross refefence for legacy Super Forms documents.
 * It loads the stfconversion.xml file and then maps the form id, form, page and 
 * field reference ids.  
 */ 
namespace MELRILIX.SuperformsConversion
{
  /// <summary>
  /// Every lookup tries the exact year, form ref and moddate entry first, then falls back to the
  /// last entry for that year and ref.
  /// </summary>
  public class FormsMapper:IDisposable
  {
    private XPathNavigator _xnav;
    private string _xmlFile = "stfconversion.xml";
    
    public FormsMapper()
    {
    }

		public void Dispose()
		{
       // All lookups fail with a null reference once this has run, until LoadXref is called again.
       _xnav = null;
    }

		// This method loads the Super Forms mapping xref file.
		public bool LoadXref()
    {
      try
      {
        _xnav = new XPathDocument(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, _xmlFile)).CreateNavigator();
      }
      catch (System.Exception err)
      {
        // Any load or parse failure is rethrown with the message "Error5" and the cause as inner
        // exception, so the method never returns false.
        throw new System.Exception("Error5", err);
      }
      return true;
    }

		// This method loads the Super Forms mapping xref file.  The file is expected to be in the AppPath directory.
		public bool LoadXref(string AppPath)
    {
      try
      {
        _xnav = new XPathDocument(System.IO.Path.Combine(AppPath, _xmlFile)).CreateNavigator();
      }
      catch (System.Exception err)
      {
        throw new System.Exception("Error5", err);
      }
      return true;
    }

		// This method determines if the form in question is supported in InteliForms
    public bool IsFormMapped(string year, string formName, string modDate)
    {
      bool value = false;

      // An unmatched moddate still counts as mapped if any entry exists for that year and ref.
      if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]").Count > 0)
      {
        value = true;
      }
      else if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]").Count > 0)
      {
        value = true;
      }
      return value;
    }

		// This method maps the old form id to the new MELRILIX InteliForms form id.
		public string MapFormID(string year, string formName, string modDate)
    {
      XPathNodeIterator idList;

      idList = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/@form");
      if (idList.MoveNext())
      {
        return idList.Current.Value;
      }
      else
      {
        idList = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/@form");
        if (idList.MoveNext())
        {
          return idList.Current.Value;
        }
        else
        {
          // Empty when the form is not in the cross reference for that year at all.
          return string.Empty;
        }
      }
    }

		// This method returns the number of field references mapped for all pages of a particular form.
		public int GetFormMapCount(string year, string formName, string modDate)
    {
      XPathNodeIterator list;

      list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/page/data");
      if (list.Count > 0)
      {
        return list.Count;
      }
      else
      {
        list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/page/data");
        return list.Count;
      }
    }

		// This method determine the greatest number of fields for a particaular page of a given form.
		// If there are more fields on a page in the legacy layout, it causes problems with how the
		// InteliForms handles field dependencies.
		public int GetFormPageMapCount(string year, string formName, string modDate, string page)
    {
      XPathNodeIterator list = null;

      // Only page entries that carry a count attribute qualify here; otherwise the result is 0.
      if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/page[@ref = \"" + page + "\"][@count]").Count > 0)
      {
        list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/page[@ref = \"" + page + "\"]/data");
        return list.Count;
      }
      else if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/page[@ref = \"" + page + "\"][@count]").Count > 0)
      {
        list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/page[@ref = \"" + page + "\"]/data");
        return list.Count;
      }
      else
      {
        return 0;
      }
    }

		// This method returns the field count recorded for a page of the InteliForms document.
		public int GetFormPageFieldCount(string year, string formName, string modDate, string page)
    {
      if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/page[@ref = \"" + page + "\"]/@count").Count > 0)
      {
        // Convert.ToInt32 rounds the double from number(); a count that is not numeric gives NaN,
        // which makes the conversion throw.
        return Convert.ToInt32(_xnav.Evaluate("number(/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/page[@ref = \"" + page + "\"]/@count)"));
      }
      else if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/page[@ref = \"" + page + "\"]/@count").Count > 0)
      {
        return Convert.ToInt32(_xnav.Evaluate("number(/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/page[@ref = \"" + page + "\"]/@count)"));
      }
      else
      {
        return 0;
      }
    }

		// This method determines the page count of the equivalent InteliForms document.
		public int GetPageCount(string year, string formName, string modDate)
    {
      // The form's count attribute is the number of pages of the new document; 0 when missing.
      if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/@count").Count > 0)
      {
        return Convert.ToInt32(_xnav.Evaluate("number(/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/@count)"));
      }
      else if (_xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/@count").Count > 0)
      {
        return Convert.ToInt32(_xnav.Evaluate("number(/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/@count)"));
      }
      else
      {
        return 0;
      }
    }

		// This method determines the starting page number for the InteliForms document.
		public int GetPageOffset(string year, string formName, string modDate)
    {
      XPathNodeIterator list;
      string value;

      list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/page");
      if (list.MoveNext())
      {
        value = list.Current.GetAttribute("ref", "");
        // Drops the first two characters of the first page ref, e.g. "pg3" gives 3; a ref shorter
        // than two characters, or not numeric after them, throws.
        return Convert.ToInt32(value.Substring(2));
      }
      else
      {
        list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/page");
        if (list.MoveNext())
        {
          value = list.Current.GetAttribute("ref", "");
          return Convert.ToInt32(value.Substring(2));
        }
        else
        {
          // Defaults to 1 when the form has no page entries.
          return 1;
        }
      }
    }

		// This method returns the list of field references for a particular page of the InteliForms document to be used in
		// the conversion process.
    public XPathNodeIterator GetFormPageMapList(string year, string formName, string modDate, string page)
    {
      XPathNodeIterator list;

      list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\" and @moddate = \"" + modDate + "\"]/page[@ref = \"" + page + "\"]/data");
      if (list.Count > 0)
      {
        return list;
      }
      else
      {
        list = _xnav.Select("/stfforms/year[@id = \"" + year + "\"]/stfform[@ref = \"" + formName + "\"][last()]/page[@ref = \"" + page + "\"]/data");
        if (list.Count > 0)
        {
          return list;
        }
        else
        {
          // Null rather than an empty iterator, so callers must check before use.
          return null;
        }
      }
    }
  }
}
