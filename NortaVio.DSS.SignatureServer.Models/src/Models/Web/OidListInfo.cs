/*
 * A plain List<String> under its own type name, adding no members.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    public class OidListInfo : List<String>
    {

    }
}
