/*
 * A Version root holding a content version number and the minimum app version that content needs.
 */
using System;
using System.Xml.Serialization;

namespace Dementia
{
    [XmlRootAttribute("Version")]
    public class XMLVersion
    {
        public int Version;

        public int MinAppVersion; 
 
        public XMLVersion()
        {
        }
    }
}
