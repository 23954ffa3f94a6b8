/*
 * Holds a histology code list and a map from string keys to string lists for DataContract
 * serialization; the constructor leaves both null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace TNM_Staging
{
    [DataContract]
    public class HistSiteSchemaMap
    {
        [DataMember]
        public List<string> histologyCodes;
        [DataMember]
        public Dictionary<string, List<string>> siteSchemaMap;

        public HistSiteSchemaMap()
        {
            histologyCodes = null;
            siteSchemaMap = null;
        }
    }
}
