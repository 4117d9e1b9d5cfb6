/*
 * Builds the HTML table that MailSender puts in its mail body. Init, through CreateTable, replaces
 * the table with one holding a seven-column header row. AddLogToTable appends one row per event
 * record in the same column order, and GetHtmlString renders the whole table to a string. The
 * table is instance state that gathers rows until the next Init, so AddLogToTable before any Init
 * fails because no table exists yet.
 */
using NortaVio.DSS.MonitoringTool.Properties;
using System;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace NortaVio.DSS.MonitoringTool.Service.LogSender
{
    internal class NewHtmlBuilder
    {
        /// <summary>
        /// Null until CreateTable runs; each call replaces it rather than clearing it.
        /// </summary>
        private HtmlTable htmlTable;

        /// <summary>
        /// Добавляет ошибку в таблицу <see cref="HtmlTable"/> для последующего создания тела письма
        /// </summary>
        /// <param name="evt">Проблемная запись журнала событий</param>
        public void AddLogToTable(EventRecord evt)
        {
            // Instance and test names come from the event's XML before the row is built.
            GetEventInfo(evt, out string instanceName, out string testName);

            HtmlTableRow row = new HtmlTableRow();
            // InnerText is HTML-encoded when rendered, so these cells show their values as plain
            // text.
            row.Cells.Add(new HtmlTableCell("td") { InnerText = evt.LogName ?? string.Empty });
            // TimeCreated is nullable, and a missing value gives an empty cell.
            row.Cells.Add(new HtmlTableCell("td") { InnerText = evt.TimeCreated.ToString() });
            row.Cells.Add(new HtmlTableCell("td") { InnerText = instanceName ?? string.Empty });
            row.Cells.Add(new HtmlTableCell("td") { InnerText = evt.Id.ToString() });

            row.Cells.Add(new HtmlTableCell("td") { InnerText = testName ?? string.Empty });
            row.Cells.Add(new HtmlTableCell("td") { InnerText = evt.LevelDisplayName ?? string.Empty });
            // The text is encoded, so markup in it, such as the XML fallback of
            // GetEventDescriptionSafe, is shown as text; only its line breaks become <br>.
            row.Cells.Add(new HtmlTableCell("td") { InnerHtml = HttpUtility.HtmlEncode(SenderBase.GetEventDescriptionSafe(evt)).Replace("\r\n", "<br>"), Align = "left" });
            htmlTable.Rows.Add(row);
        }

        public void CreateTable()
        {
            htmlTable = new HtmlTable();
            htmlTable.Attributes.Add("border", "1");

            HtmlTableRow header = new HtmlTableRow();
            // This order must match the cell order in AddLogToTable.
            header.Cells.Add(new HtmlTableCell("th") { InnerText = "Имя журнала" });
            header.Cells.Add(new HtmlTableCell("th") { InnerText = "Время события" });
            header.Cells.Add(new HtmlTableCell("th") { InnerText = "Имя экземпляра" });
            header.Cells.Add(new HtmlTableCell("th") { InnerText = "Код события" });
            header.Cells.Add(new HtmlTableCell("th") { InnerText = "Имя теста" });
            header.Cells.Add(new HtmlTableCell("th") { InnerText = "Уровень события" });
            header.Cells.Add(new HtmlTableCell("th") { InnerText = "Сообщение" });
            htmlTable.Rows.Add(header);
        }

        public string GetHtmlString()
        {
            StringWriter stringWriter = new StringWriter();
            Html32TextWriter htmlTextWriter = new Html32TextWriter(stringWriter);
            // The header row is rendered even when no record rows were added.
            htmlTable.RenderControl(htmlTextWriter);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Должен быть вызван перед тем, как будут добавляться строчки
        /// </summary>
        public void Init()
        {
            CreateTable();
        }

        #region Вспомогательные методы

        /// <summary>
        /// Достает необходимую информацию из события <see cref="EventRecord"/>
        /// </summary>
        /// <param name="evt">Запись, из которой надо достать информацию</param>
        /// <param name="instanceName">Имя экземпляра</param>
        /// <param name="testName">Имя теста</param>
        private void GetEventInfo(EventRecord evt, out string instanceName, out string testName)
        {
            // Any exception reaches the caller of AddLogToTable unchanged.
            try
            {
                var xmlS = evt.ToXml();
                // The checks look for the name anywhere in the XML text, while extraction looks
                // for the exact Data element marker; instanceName wins over instanceId, and the
                // machine name is used when neither appears.
                if (xmlS.Contains("instanceName"))
                {
                    instanceName = MonitoringHelper.GetSubstringByString("<Data Name='instanceName'>", "</Data>", xmlS);
                }
                else if (xmlS.Contains("instanceId"))
                {
                    instanceName = MonitoringHelper.GetSubstringByString("<Data Name='instanceId'>", "</Data>", xmlS);
                }
                else
                {
                    instanceName = evt.MachineName;
                }

                if (xmlS.Contains("testName"))
                {
                    testName = MonitoringHelper.GetSubstringByString("<Data Name='testName'>", "</Data>", xmlS);
                }
                else
                {
                    // Events without a testName field are labelled with the LogMonitoring resource
                    // text.
                    testName = Resources.LogMonitoring;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
