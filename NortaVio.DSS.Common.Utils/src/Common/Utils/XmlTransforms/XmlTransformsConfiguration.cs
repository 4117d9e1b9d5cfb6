/*
 * Holds the transform plugin list read by XmlTransformConfigurationManager; SetDefaultValues
 * starts it empty and Validate checks nothing.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.Common.Utils.XmlTransforms
{
    public class XmlTransformsConfiguration : IConfigurationObject
    {
        public List<XmlTransformInfo> Transforms { get; set; }

        public void SetDefaultValues()
        {
            Transforms = new List<XmlTransformInfo>();
        }

        public void Validate(bool validateExisting)
        {

        }
    }
}
