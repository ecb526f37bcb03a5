using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Advanced;


namespace MELRILIX.SuperformsConversion
{

  public delegate void ClientName(string clientName);

  [ComVisible(true)]
  public enum Level
  {
    All = 0,
    Profiles = 1,
  }

  [ComVisible(true)]
  [Guid("0C99266C-41E4-4D45-8DF9-C9305AE8D6E4")]
  public interface IConversion
  {
    string ConvertFormsToXMLString(string basePath, string clientPath, Level conversionLevel, string log);
    string ConvertFormToXMLString(string FileName, string log);

    event ClientName OnClientName;

    void Initialize(string ApplicationPath);

    int Year { get; set; } 

  }

    /// <summary>
    /// The COM ProgId and GUIDs identify this class to COM clients; changing them breaks existing
    /// registrations.
    /// </summary>
    [ProgId("CCHSFConvert14.STFConversion")]
    [Guid("BD879FF4-8DBC-40AE-B209-15A7831A8F46")]
    [ComVisible(true)]
    public  class STFConversion : IConversion 
  {
    private System.Resources.ResourceManager resources;
    private  FormsMapper _Mapper;
    private ClientBuilder _Client;
    public event ClientName OnClientName;
    /// <summary>
    /// Cross-reference lookups use this year as the year id; the default is used until a caller
    /// sets it.
    /// </summary>
    private int _Year = 2004;
 
    public STFConversion()
    {
       _Mapper = new FormsMapper();
       _Client = new ClientBuilder();
    }

		public void Initialize(string ApplicationPath)
		{
			// LoadXref throws on failure, so in practice this message is only reached if that
			// changes.
			if (!(_Mapper.LoadXref(ApplicationPath))) 
			{
				throw new System.Exception("Unable to load STF Conversion Cross Reference!");
			} 
		}

 		public void Dispose()
 		{
			this._Mapper.Dispose();
    }

     // Tax Year of the InteliForms document that we are converting to
    public int Year
    {
      get
      {
        return this._Year;
      }
      set
      {
        this._Year = value;
      }
    }

		public void LoadCulture(string forceCulture) 
		{ 
			//Forces the culture of the Superforms Convert Method.
			try 
			{
				  //Forces the culture of the Superforms Convert Method
				  //If supplied parameter is empty use the current culture,
				  if (forceCulture == "") 
				  {
					forceCulture = CultureInfo.CurrentCulture.Name;
				  }
		
				  //This next command will error out if there is no matching culture resource
				  //for the supplied value.
				  CultureInfo culture = new CultureInfo(forceCulture, false);
				  System.Threading.Thread.CurrentThread.CurrentUICulture = culture; 			
 				  // ProcessForms reads log text from this manager, so LoadCulture must run before
 				  // it or the first log call throws.
 				  resources = new System.Resources.ResourceManager("STFConversion.Resources.STFResources", System.Reflection.Assembly.GetExecutingAssembly());
			}
			catch
			{	
          throw(new System.Exception("Culture Resources for \"" + forceCulture + "\" not found."));
			}
 
		}

    private bool ProcessForm(STFReader stf, ConversionLog log, int formCount)
    {
      string legacyFormID;
      string modDate;
      string formID;
      int pgCount;
      int pageOffset;
      XPathNodeIterator list;

      // Get form information.
      legacyFormID = stf.GetFormID();
      modDate = stf.STFExtractModDate();
      formID = this._Mapper.MapFormID(_Year.ToString(), legacyFormID, modDate);
      pgCount = this._Mapper.GetPageCount(_Year.ToString(), legacyFormID, modDate);

      pageOffset = 0;
      // Pages of this one form are numbered starting one higher than their position.
      if (legacyFormID == "DE32060F")
      {
        pageOffset = 1;
      }

      // Now we need to determine if the page and field values in the xml form match
      // what is in the cross reference file.

      // Loop through pages of document.
      for (int p = 0; p < stf.GetPageCount(); p++)
      {
        //Determine first page number.
        int pNumber = p + 1 + pageOffset;
        int pageRef = pNumber;
        // "y" marks a page as converted superinstructions; it ends up as the page's copy
        // attribute.
        string siConversion = "n";
        
        // If we are processing the second page of the document
        // (the first superinstruction) and we are converting a profiel document, set the siConversion value to 'y'
        if (pNumber == 2)
        {
          if (legacyFormID == "individual profile"
            || legacyFormID == "entity profile"
            || legacyFormID == "preparer profile"
            || legacyFormID == "individual_profile"
            || legacyFormID == "entity_profile"
            || legacyFormID == "preparer_profile")
          {
            siConversion = "y";
          }

        }

        // Legacy pages beyond the new page count are superinstruction copies that reuse the layout
        // of an existing page.
        if (pNumber > pgCount)
        {
          siConversion = "y";
          // If the document we are coverting is a profile,
          // the superinstructions always go on page two
          // of the converted InteliForms document.
          if (_Year > 2003 && pNumber > 2
            && (legacyFormID == "individual profile"
              || legacyFormID == "entity profile"
              || legacyFormID == "preparer profile"
              || legacyFormID == "individual_profile"
              || legacyFormID == "entity_profile"
              || legacyFormID == "preparer_profile"))
          {
            // For profiles after 2003, every extra page maps onto page 2.
            pageRef = 2;
          }
          else
          {
            // Otherwise the layout is chosen by finding the first mapped page whose recorded field
            // count equals this page's text count.
            int superPageCount = stf.GetFieldCountForPage(pNumber);
            if (superPageCount == 0)
            {
              // Skips a legacy page with no text fields; the offset also carries over to the pages
              // that follow.
              pageOffset += 1; 
              pNumber += 1;
              superPageCount = stf.GetFieldCountForPage(pNumber);
            }
 
            for (int dp = 0; dp < pgCount; dp++)
            {
              int si2Count = this._Mapper.GetFormPageFieldCount(_Year.ToString(), legacyFormID, modDate, "pg" + (dp + 1).ToString());
              if (si2Count == superPageCount)
              {
                pageRef = dp + 1;
                break;
              }
            }
          }

        }
        // Retrieve the list of form field references.
        list = this._Mapper.GetFormPageMapList(this._Year.ToString(), legacyFormID, modDate, "pg" + pageRef.ToString());
        if (list != null)
        {
          // Loop through the list of field references.
          while (list.MoveNext())
          {

            string xPath;
            string page;
            string field;
            string layer;

            // Set the value of the Superforms document field (xmd) that we are retrieveing data for. 
            xPath = list.Current.GetAttribute("ref", "");
            // Rewrites the page number inside the field path, e.g. with a ref of "pg2/x", pageRef
            // 2 and pNumber 5 it becomes "pg5/x". This assumes a three-character prefix, and
            // Replace changes every occurrence.
            if (pageRef != pNumber)
            {
              xPath = xPath.Replace(xPath.Substring(0, 3) + pageRef.ToString(), xPath.Substring(0, 3) + pNumber.ToString());
            }
            // Set the value of the InteliForms page reference and field reference we are adding data to.
            page = list.Current.GetAttribute("page", "");
            field = list.Current.GetAttribute("field", "");
            layer = list.Current.GetAttribute("layer", "");
            
            
            //Add text data to the InteliForm xml object. 
            _Client.AddSTFData(formID
                              , formCount
                              , page
                              , p + 1
                              , siConversion
                              , field
                              , layer
                              , stf.GetData("pg" + pNumber.ToString(), xPath));

          }
        }
      }
      return true;
    }

    /// <summary>
    /// Returns null when no form produced data; per-file failures are logged and the loop moves on.
    /// </summary>
    public XmlDocument ProcessForms(string basePath, string clientPath, Level conversionLevel, ConversionLog log)
    {
      int BasePathLength;
      int start;
      int end;
      ArrayList formList = new ArrayList();
      string testPath;
      // If the supplied path is for an actual tax preparer directory,
      // remove any forms or profiles that may have been included.

      testPath = clientPath.ToUpper();
      // Check to see that the base path of the supplied client actual base directory.
      start = testPath.IndexOf(basePath.ToUpper());
      BasePathLength = basePath.Length;


      // A path naming a single preparer file converts only that file; the base path is trimmed one
      // folder at a time until it appears in the path.
      if (testPath.IndexOf(".PREPARER", 0, testPath.Length) != -1)
      {
        formList.Add(new FileInfo(clientPath));
        start = testPath.IndexOf(basePath.ToUpper());
        string tmpBasePath = basePath;
        // If the base path of the supplied path does not match the basePath supplied by the caller,
        // search up the directory to find a match. 
        while (start < 0)
        {
          int i = tmpBasePath.LastIndexOf("\\");
          if (i < 0)
          {
            break;
          }
          tmpBasePath = tmpBasePath.Substring(0, i);
          // Check to see if we have a match now.
          start = testPath.IndexOf(tmpBasePath.ToUpper());
        }

        if (tmpBasePath.LastIndexOf("\\") >= 0)
        {
          BasePathLength = tmpBasePath.Length;
          if (BasePathLength <= 0)
          {
            BasePathLength = basePath.Length;
          }
        }
        else
        {
          // Without a match the full client path is stored unchanged.
          start = -1;
        }
      }
      else
      {
        DirectoryInfo diAll = new DirectoryInfo(clientPath);
        // Determine if we are converting profiles only (profile conversion level)
        // or if we are converting the entire client including forms (all conversion level).
        if (conversionLevel == Level.Profiles)
        {
          // Add only the profile forms so they are converted first.
          formList.AddRange(diAll.GetFiles("*.profile"));
        }
        else
        {
          //Add all forms.  Profiles first then the forms.
          formList.AddRange(diAll.GetFiles("*.profile"));
          formList.AddRange(diAll.GetFiles("*.form"));
        }
      }
 
       // Set the path attribute.  Do not include the base path of the tax preparer.
      this._Client = new ClientBuilder();
      if (start >= 0)
      {
       // Stores the path relative to the base as ".\rest", e.g. base C:\a with client C:\a\b\c
       // gives ".\b\c".
       _Client.ClientPath = clientPath.Remove(start, BasePathLength);
        _Client.ClientPath = _Client.ClientPath.Insert(0, ".");
      }
      else
      {
        _Client.ClientPath = clientPath;
      }

      testPath = _Client.ClientPath.ToUpper();
      if (testPath.IndexOf(".PREPARER", 0, testPath.Length) != -1)
      {
        // For a preparer file, keep only the folder part up to and including the last backslash.
        _Client.ClientPath = _Client.ClientPath.Remove(_Client.ClientPath.LastIndexOf("\\") + 1, _Client.ClientPath.Length - _Client.ClientPath.LastIndexOf("\\") - 1);
      }
      end = clientPath.LastIndexOf(@"\");
      _Client.ClientID = clientPath.Substring(end + 1);

      // Loop through all of the valid form objects.
      int count;
      count = 0;
      // One reader is reused for every file; each load replaces the data from the previous file.
      STFReader stf = new STFReader();
      foreach (FileInfo fi in formList)
      {
        // The count is the file's position in the list and becomes the form count, so it is unique
        // per file.
        count++;
        if (count == 1)
        {
          if (OnClientName != null)
          {
            OnClientName(this._Client.ClientID);
          }
          log.AddDiagnostic(51, _Client.ClientID, resources.GetString("Diag1") + _Client.ClientID);
        }
        try
        {
          // Load the form and process if is supported.
          if (stf.LoadSTFForm(fi.FullName))
          {
            if (_Mapper.IsFormMapped(_Year.ToString(), stf.GetFormID(), stf.STFExtractModDate()))
            {
              if (ProcessForm(stf, log, count))
              {
                this._Client.SetProfileName(_Mapper.MapFormID(_Year.ToString(), stf.GetFormID(), stf.STFExtractModDate()), count, fi.Name);
              }
              else
              {
                log.AddDiagnostic(52, _Client.ClientID, resources.GetString("Diag2") + fi.Name);
              }
            }
            else
            {
              log.AddDiagnostic(54, _Client.ClientID, resources.GetString("Diag4") + fi.Name);
            }
          }
          else
          {
            log.AddDiagnostic(52, _Client.ClientID, resources.GetString("Diag2") + fi.Name);
          }
        }
        catch (Exception err)
        {
          // In the event of an error with a particular form, just log it and move on.
          if (err.Message == "Error6")
          {
            log.AddError(6, _Client.ClientID, resources.GetString("Error6") + " " + fi.Name);
          }
          else if (err.Message == "Error7")
          {
            log.AddError(7, _Client.ClientID, resources.GetString("Error7") + " " + fi.Name);
          }
          else if (err.Message == "Diag4")
          {
            log.AddDiagnostic(4, _Client.ClientID, resources.GetString("Diag4") + " " + fi.Name);
          }
          else
          { 
            log.AddError(10, _Client.ClientID, err.Message);
          }
        }
      }
      // If form data exists, return the client xml object.  Otherwise, return NULL.
      if (_Client.HasForms())
      {
        _Client.SetClientInfo();
        return _Client.ClientXml;
      }
      else
      {
        if (formList.Count > 0)
        {
          log.AddDiagnostic(53, _Client.ClientID, resources.GetString("Diag3") + _Client.ClientPath);
        }
        return null;
      }
	  }
  // Method Overload
  public string ConvertFormToXMLString(string FileName, string log)
  {
	 	// Starts a new ClientBuilder, as ProcessForms does, so only this file's data is written;
	 	// the result of the load is ignored.
	 	STFReader stf = new STFReader();
	 	this._Client = new ClientBuilder();
    XmlDocument logXml = new XmlDocument();
    ConversionLog conversionLog = new ConversionLog(ref logXml);
		try
		{
      stf.LoadSTFForm(FileName);
			if (!this.ProcessForm(stf, conversionLog, 1))
			{
        return string.Empty;
			}

		  System.IO.StringWriter stringWriter = new System.IO.StringWriter();
      // Put an IndentedTextWriter around the StringWriter and XmlTextWriter
      //    to get indented output to the stringWriter
      System.CodeDom.Compiler.IndentedTextWriter indentedTextWriter = new System.CodeDom.Compiler.IndentedTextWriter(stringWriter);
		  System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter( indentedTextWriter);
		  try
		  {
        xmlWriter.Formatting = System.Xml.Formatting.Indented;
        xmlWriter.Indentation = 1;
        xmlWriter.IndentChar = '\t'; 
        this._Client.ClientXml.WriteContentTo(xmlWriter);
        xmlWriter.Flush();
        xmlWriter.Close();
        return stringWriter.ToString();
      }
      catch
      {
        xmlWriter.Close();
        return string.Empty;
      }
    }
    catch (Exception err)
    {
      // The parameter is passed by value, so the caller never sees this text.
      log = err.ToString();
      return string.Empty;
    }
  }

  // Method Overload.
  public string ConvertFormsToXMLString(string basePath, string clientPath, Level conversionLevel, string log)
  {
    try
    {
      System.Xml.XmlDocument clientXml;
      System.Xml.XmlDocument logXml = new System.Xml.XmlDocument();
      ConversionLog conversionLog = new ConversionLog(ref logXml);
      clientXml = ProcessForms(basePath, clientPath, conversionLevel, conversionLog);
      log = conversionLog.ToString();
      // A null result from ProcessForms throws here and is reported through the catch as a null
      // return.
      return clientXml.OuterXml;
    }
    catch (Exception err)
    {
      log = err.Message.ToString();
      return null;
    }
  }

  }
}
