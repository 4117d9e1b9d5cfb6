/*
 * Named EKU template: the name and its list of EKU strings.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    using System;

    public class EkuTemplate
    {
        public string Name { get; set; }

        public List<String> Ekus { get; set; }
    }
}
