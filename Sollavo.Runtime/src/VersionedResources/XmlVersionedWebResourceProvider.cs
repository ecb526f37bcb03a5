/*
 * Keeps local copies of named web resources in a folder, with an XML version file that records
 * each file's ETag. Get locks the version file by opening it exclusively, loads the entries and
 * finds the one for the requested file. It then downloads the resource, sending If-None-Match when
 * a version and a local file exist, stores the new ETag, applies the configured attributes and
 * writes the list back into the same still-open stream. InitializeProvider must run before Get,
 * because it sets the folder, file name and server address that Get uses.
 */
namespace Sollavo.Runtime.VersionedResources
{

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Threading.Tasks;
    using System.Xml;

    using Gibraltar.Agent;

    public class XmlVersionedWebResourceProvider : IVersionedResourceProvider<IVersionedResource>
    {
        private const int Timeout = 1000; // Default Timeout value for file access.

        private string _resourceFolder;
        private string _versionFileName;
        private string _serverUrl;
        private readonly DataContractSerializer _serializer;

        private int _timeout;
        private List<IVersionedResourceAttribute> _versionAttributes;
        private Action<IVersionedResourceAttribute> _attributesAction;

        public XmlVersionedWebResourceProvider(int getTimeout = Timeout)
        {
            var types = new List<Type>
            {
                typeof(VersionedResourceAttribute),
            };
            // Serializes the whole list, with VersionedResourceAttribute registered as a known
            // type so the attribute entries inside it can round-trip.
            this._serializer = new DataContractSerializer(typeof(List<VersionedFileResource>), types);
            this._timeout = getTimeout;
        }

        public IVersionedResource Get(string name)
        {
            // A null stream means the version file stayed locked past the timeout, and Get then
            // returns null.
            using (var versionFileStream = this.GetVersionFileStream(this._resourceFolder, this._versionFileName, this._timeout))
            {
                if (versionFileStream == null)
                {
                    return null;
                }

                var versions = this.LoadVersions(versionFileStream);

                // Full path
                var localName = Path.Combine(this._resourceFolder, name);

                // Matches the whole local path without regard to case, so only the entry for this
                // exact file is used.
                var fullLocalName = Path.GetFullPath(localName);
                var versionedResource = versions.FirstOrDefault(v => v.Source.IsFile && string.Equals(Path.GetFullPath(v.Source.LocalPath), fullLocalName, StringComparison.InvariantCultureIgnoreCase));

                // Without a server address nothing is downloaded, and the result is only what the
                // version file already records, possibly null.
                if (string.IsNullOrWhiteSpace(this._serverUrl))
                {
                    return versionedResource;
                }

                try
                {
                    // Resolving name against the base follows Uri rules. A base ending in res/
                    // plus a.txt gives res/a.txt, but a base ending in res without the slash
                    // replaces that last segment.
                    var httpWebRequest = WebRequest.Create(new Uri(new Uri(this._serverUrl, UriKind.Absolute), name).AbsoluteUri);
                    if (versionedResource == null)
                    {
                        // An unknown file gets an entry with an empty version, added to the list
                        // so that it is saved with it.
                        versionedResource = new VersionedFileResource(string.Empty, localName);
                        versions.Add(versionedResource);
                    }
                    else if (!string.IsNullOrWhiteSpace(versionedResource.Version) && File.Exists(versionedResource.Source.LocalPath))
                    {
                        // The conditional header is sent only when a version is known and the
                        // local copy still exists, so a deleted file is downloaded again in full.
                        httpWebRequest.Headers.Add("If-None-Match", versionedResource.Version);
                    }

                    // A 304 reply surfaces as a WebException and is handled in the catch below,
                    // which leaves the local file untouched.
                    var httpWebResponse = httpWebRequest.GetResponse();

                    // Without an ETag the version becomes empty, so the next call makes an
                    // unconditional request.
                    versionedResource.Version = httpWebResponse.Headers.AllKeys.Any(k => k == "ETag") ? httpWebResponse.Headers["ETag"] : string.Empty;

                    using (var responseStream = httpWebResponse.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            // Returns before the version list is saved, so an entry added above is
                            // not persisted.
                            return null;
                        }

                        using (var fileStream = File.Create(localName))
                        {
                            responseStream.CopyTo(fileStream);
                        }
                    }

                    // Attributes are applied and the list is saved only after the body has been
                    // written to disk.
                    this.SetVersionsAttributes(versions);

                    this.SaveVersions(versions, versionFileStream);

                    return versionedResource;
                }
                catch (WebException ex)
                {
                    // Disposes the error response. Only 304 Not Modified saves the list and
                    // returns here; other web errors fall through to the final return without
                    // saving.
                    using (ex.Response)
                    {
                        if (ex.Response != null && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.NotModified)
                        {
                            this.SetVersionsAttributes(versions);

                            this.SaveVersions(versions, versionFileStream);

                            return versionedResource;
                        }
                    }
                }
                catch (UriFormatException)
                {
                    // We ignore Uri format exceptions
                }

                // Reached after a non-304 web error or a malformed address, in which case the
                // returned entry may be one created above with no file behind it.
                return versionedResource;
            }
        }

        public Task<IVersionedResource> GetAsync(string name)
        {
            return Task.Factory.StartNew(() => this.Get(name));
        }

        protected void InitializeProvider(string resourceFolder, string versionFileName, string serverUrl, int timeout, List<IVersionedResourceAttribute> versionAttributes, Action<IVersionedResourceAttribute> attributesAction)
        {
            this._resourceFolder = resourceFolder;
            this._versionFileName = versionFileName;
            this._serverUrl = serverUrl;
            this._timeout = timeout;
            this._versionAttributes = versionAttributes;
            this._attributesAction = attributesAction;

            Directory.CreateDirectory(this._resourceFolder);
        }

        
        protected virtual Stream GetVersionFileStream(string resourceFolder, string versionFileName, int timeout)
        {
            var versionFile = Path.Combine(resourceFolder, versionFileName);
            if (!File.Exists(versionFile))
            {
                return File.Open(versionFile, FileMode.OpenOrCreate);
            }

            var now = DateTime.Now;
            do
            {
                try
                {
                    // File.Open with only a mode opens for read and write with no sharing. A
                    // version file held by another Get therefore throws IOException, and the loop
                    // retries until the timeout elapses, then yields null.
                    return File.Open(versionFile, FileMode.OpenOrCreate);
                }
                catch (IOException)
                {
                }
            }
            while (DateTime.Now.CompareTo(now.AddMilliseconds(timeout)) <= 0);

            return null;
        }

        protected virtual List<VersionedFileResource> LoadVersions(Stream stream)
        {
            // An empty or newly created version file yields an empty list; the stream is at
            // position 0 because it has just been opened.
            if (stream.Length > 0)
            {
                try
                {
                    
                    return (List<VersionedFileResource>)this._serializer.ReadObject(stream);
                }
                catch (InvalidCastException)
                {
                    // Happens when the serializer is not handling attributes. Start the versions fresh
                }
                catch (SerializationException ex)
                {
                    Log.Warning(ex, "XmlVersionedWebResourceProvider", "LoadVersions", "Error deserializing xml");
                    // Corrupted file. Start the versions fresh.
                }
            }

            return new List<VersionedFileResource>();
        }

        protected void SetVersionsAttributes(List<VersionedFileResource> versions)
        {
            // Every entry gets every configured attribute, stored by Name and replacing one of the
            // same name, and the callback runs once per pair: 3 entries and 2 attributes mean 6
            // calls. _versionAttributes must have been set by InitializeProvider.
            foreach (var versioned in versions)
            {
                foreach (var attr in this._versionAttributes)
                {
                    if (this._attributesAction !=null)
                        this._attributesAction(attr);

                    versioned.VersionedResourceAttributes[attr.Name] = attr;
                }
            }
        }

        protected virtual void SaveVersions(List<VersionedFileResource> versions, Stream stream)
        {
            // Rewinds and truncates so that a shorter new document leaves no tail of the old one.
            stream.Position = 0;
            stream.SetLength(0);
            // Disposing the XmlWriter flushes it, and by default it leaves the underlying stream
            // open for Get to dispose.
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
            {
                this._serializer.WriteObject(writer, versions);
            }
        }
    }
}
