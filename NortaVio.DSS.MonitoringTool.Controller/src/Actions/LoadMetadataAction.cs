using System;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Controls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Actions
{
    /// <summary>
    /// Класс, реализующий загрузку метаданных сервисов DSS
    /// </summary>
    internal class LoadMetadataAction : LongRunActionBase
    {
        /// <summary>
        /// Список системных endpoint'ов Сервиса Подписи
        /// </summary>
        public List<ServiceEndpointViewItem> SsEndpoints
        {
            get { return this.ssEndpoints; }
        }

        /// <summary>
        /// Список системных endpoint'ов Центра Идентификации
        /// </summary>
        public List<ServiceEndpointViewItem> StsEndpoints
        {
            get { return this.stsEndpoints; }
        }

        /// <summary>
        /// Список системных endpoint'ов Сервиса Подписи
        /// </summary>
        private List<ServiceEndpointViewItem> ssEndpoints = new List<ServiceEndpointViewItem>();

        /// <summary>
        /// Список системных endpoint'ов Центра Идентификации
        /// </summary>
        private List<ServiceEndpointViewItem> stsEndpoints = new List<ServiceEndpointViewItem>();

        /// <summary>
        /// Параметры подключения - URL
        /// </summary>
        private string ssAddress;

        /// <summary>
        /// Адрес STS для получения информации о мета-данных
        /// </summary>
        private string stsAddress;

        /// <summary>
        /// Заголовок окна ожидания завершения действия
        /// </summary>
        protected override string Title
        {
            get
            {
                return "Загрузка метаданных";
            }
        }

        /// <summary>
        /// Можно ли отменить действие
        /// </summary>
        protected override bool CanCancel
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Необходимо ли выводить информацию о успешном завершении действия 
        /// в специализированном диалоговом окне
        /// </summary>
        protected override bool ShowSuccessMessageBox
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="ssAddress">URL Сервиса Подписи</param>
        /// <param name="stsAddress">URL Центра Идентификации</param>
        /// <param name="parentWnd">Родительское окно</param>
        /// <exception cref="ArgumentNullException">Не указан SS URL, либо STS URL.</exception>
        /// <exception cref="ArgumentException">
        /// Не удалось сформировать System.Uri из-за пустой строки либо первоначальная проверка синтаксиса была неудачной.
        /// </exception>
        internal LoadMetadataAction(string ssAddress, string stsAddress, IWin32Window parentWnd)
            : base(parentWnd)
        {
            // An empty string is also reported as ArgumentNullException.
            if (string.IsNullOrEmpty(ssAddress))
            {
                throw new ArgumentNullException(nameof(ssAddress));
            }

            if (string.IsNullOrEmpty(stsAddress))
            {
                throw new ArgumentNullException(nameof(stsAddress));
            }

            // Only absolute URIs pass, so a relative path or a whitespace-only string fails here.
            if(!Uri.IsWellFormedUriString(ssAddress, UriKind.Absolute))
            {
                throw new ArgumentException($"Неверный формат адреса Сервиса Подписи {ssAddress}");
            }

            if (!Uri.IsWellFormedUriString(stsAddress, UriKind.Absolute))
            {
                throw new ArgumentException($"Неверный формат адреса Центра Идентификации {stsAddress}");
            }

            this.ssAddress = ssAddress;
            this.stsAddress = stsAddress;
        }

        /// <summary>
        /// Выполнение загрузки метаданных
        /// </summary>
        protected override void DoAction()
        {
            // The identity service is loaded first. If a load throws, any list not yet assigned
            // keeps its previous contents, which is an empty list on the first run.
            stsEndpoints = GetServiceMetaEndpoints(stsAddress);
            ssEndpoints = GetServiceMetaEndpoints(ssAddress);
        }

        private List<ServiceEndpointViewItem> GetServiceMetaEndpoints(string srvAddress)
        {
            var hostMetaEndpoints = new List<ServiceEndpointViewItem>();

            // Создаем адрес по которому мы загружаем метадату
            var ssAddr = new Uri(srvAddress);
            
            // Запоминаем длину относительного пути сервиса до корня
            var baseSegmentsLength = ssAddr.Segments.Length;

            // Получаем эндпоинты метадаты
            var httpMetaEndpoints = MonitoringHelper.LoadMetadata(srvAddress);

            // Перебираем эндпоинты метаданных
            foreach (var httpMetaEndpoint in httpMetaEndpoints)
            {
                var additionalPath = string.Empty;

                if (httpMetaEndpoint.Address.Uri.Segments.Length > baseSegmentsLength)
                {
                    for (var segmentNum = baseSegmentsLength; segmentNum < httpMetaEndpoint.Address.Uri.Segments.Length; ++segmentNum)
                    {
                        additionalPath += httpMetaEndpoint.Address.Uri.Segments[segmentNum];
                    }

                    hostMetaEndpoints.Add(new ServiceEndpointViewItem(additionalPath));
                }
                else
                {
                    // An endpoint no deeper than the service address is shown by the service's
                    // last segment, which is "b" in the example above.
                    hostMetaEndpoints.Add(new ServiceEndpointViewItem(ssAddr.Segments[baseSegmentsLength - 1], string.Empty));
                }
            }

            return hostMetaEndpoints;
        }
    }
}
