/*
 * Supplies the default binding templates and endpoints for the SMS service by overriding two hooks
 * of ServiceEndpointsConfiguration. It registers two BasicHttp-type templates, one under the HTTPS
 * name and one under the HTTP name. Two endpoints then refer to those templates by the same
 * Resources names, so the names must stay identical in both methods. Out of the box only the plain
 * HTTP endpoint is enabled; the HTTPS one is defined but switched off.
 */
using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.SmsProxy.Service.Properties;

namespace NortaVio.DSS.SmsProxy.Service.Configuration
{
    public class SmsServiceEndpointConfiguration : ServiceEndpointsConfiguration
    {
        protected override void SetUpDefaultBindingTemplateConfiguration()
        {
            // Replaces any existing list, so the defaults are exactly these two templates.
            BindingTemplates = new List<BindingConfiguration>();

            BindingConfiguration bindingConfiguration = new BindingConfiguration
            {
                // прописываем BasicHttps
                Name = Resources.BasicHttpsBindingName,
                Type = BindingType.BasicHttp,
                Template = Resources.BasicHttpsBindingTemplate
            };
            BindingTemplates.Add(bindingConfiguration);
            // Both templates share BindingType.BasicHttp; only the template text and its name tell
            // secure from plain.
            bindingConfiguration = new BindingConfiguration
            {
                // прописываем BasicHttp
                Name = Resources.BasicHttpBindingName,
                Type = BindingType.BasicHttp,
                Template = Resources.BasicHttpBindingTemplate
            };
            BindingTemplates.Add(bindingConfiguration);
        }

        protected override void SetUpDefaultEndpointConfiguration()
        {
            Endpoints = new List<EndpointConfiguration>();

            // Name labels the endpoint itself, while BindingConfiguration links it by name to a
            // template added above.
            var endpointConfiguration = new EndpointConfiguration
            {
                // прописываем BasicHttp
                Name = @"BasicHttp",
                Address = string.Empty,
                isEnabled = true,
                isRouted = false,
                Mode = EndpointMode.Http,
                Type = BindingType.BasicHttp,
                BindingConfiguration = Resources.BasicHttpBindingName
            };
            Endpoints.Add(endpointConfiguration);
            // The HTTPS endpoint keeps Type BasicHttp; its secure Mode and HTTPS template are what
            // set it apart.
            endpointConfiguration = new EndpointConfiguration
            {
                // прописываем BasicHttps
                Name = @"BasicHttps",
                Address = string.Empty,
                isEnabled = false,
                isRouted = false,
                Mode = EndpointMode.Https,
                Type = BindingType.BasicHttp,
                BindingConfiguration = Resources.BasicHttpsBindingName
            };
            Endpoints.Add(endpointConfiguration);
        }
    }
}
