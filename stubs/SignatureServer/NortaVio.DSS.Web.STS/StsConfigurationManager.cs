// Stand-in for the identity service's (STS) configuration manager (NortaVio.DSS.Web.STS).
using System;
using System.Collections.Generic;
using NortaVio.DSS.Identity.Services.Configuration;
using NortaVio.DSS.Stubs.SignatureServer;

namespace NortaVio.DSS.Web.STS.Configuration
{
    /// <summary>Конфигурация Центра Идентификации из его БД (таблица Configuration).</summary>
    public class StsConfigurationManager
    {
        private readonly string connectionString;

        public StsConfigurationManager(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public List<Exception> Errors { get; } = new List<Exception>();

        public StsServiceConfiguration ServiceConfiguration { get; private set; }

        public bool LoadConfiguration()
        {
            try
            {
                ServiceConfiguration = StandInDatabase.Open(connectionString)["Configuration"]?.ToObject<StsServiceConfiguration>()
                    ?? new StsServiceConfiguration();
                return true;
            }
            catch (Exception e)
            {
                Errors.Add(e);
                return false;
            }
        }
    }
}
