/*
 * Plain serializable record of a build's commit, release name, release and build timestamps and
 * build identifier, with no logic of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Dynamic.Core;
using Newtonsoft.Json;
using System.Dynamic;

namespace SOLLAVO.Core.Entities
{
    [Serializable]
    public class AppVersion
    {
        public string Commit { get; set; }
        public string ReleaseName { get; set; }
        public DateTime ReleaseDateTime { get; set; }
        public DateTime BuildDateTime { get; set; }
        public string BuildID { get; set; }

    }
}
