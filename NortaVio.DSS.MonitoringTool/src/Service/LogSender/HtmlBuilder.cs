/*
 * Builds an HTML page that lists Windows event log records as rows of a bordered table, using
 * HtmlAgilityPack. Init must run first: it creates the document and the page skeleton, and keeps
 * the table node in a field so that AddLogToTable can append one row per event. Instance and test
 * names are taken from each event's XML. GetHtmlString can serialize the document at any point.
 */
using System.Diagnostics.Eventing.Reader;
using System.Net;

namespace NortaVio.DSS.MonitoringTool.Service.LogSender
{
    class HtmlBuilder
    {
        private HtmlAgilityPack.HtmlDocument htmldoc;
        /// <summary>
        /// Set by CreateTable and appended to by AddLogToTable, so it stays null until Init has
        /// run.
        /// </summary>
        private HtmlAgilityPack.HtmlNode table;

        public void Init()
        {
            htmldoc = new HtmlAgilityPack.HtmlDocument();
            CreateTable();
        }

        /// <summary>
        /// The content is assigned as InnerHtml, so any markup in it is parsed into child nodes;
        /// callers encode plain text before passing it.
        /// </summary>
        public HtmlAgilityPack.HtmlNode CreateInnerTableElement(HtmlAgilityPack.HtmlNode parent, string name, string content)
        {
            var element = htmldoc.CreateElement(name);
            element.InnerHtml = content;
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Builds HTML with a HEAD holding the TITLE and a BODY holding the table and its header
        /// row. The seven column headers are in the same order that AddLogToTable fills the cells.
        /// </summary>
        public void CreateTable()
        {
            var tableElement = htmldoc.CreateElement("HTML");
            var headElement = htmldoc.CreateElement("HEAD");
            var title = htmldoc.CreateElement("TITLE");
            title.InnerHtml = @"Monitoring!";
            headElement.AppendChild(title);
            tableElement.AppendChild(headElement);
            var bodyElement = htmldoc.CreateElement("BODY");
            table = htmldoc.CreateElement("table");
            table.Attributes.Add("border", "1");
            var thead = htmldoc.CreateElement("thead");
            var trHeader = htmldoc.CreateElement("tr");
            CreateInnerTableElement(trHeader, "th", "Имя журнала");
            CreateInnerTableElement(trHeader, "th", "Время события");
            CreateInnerTableElement(trHeader, "th", "Имя экземпляра");
            CreateInnerTableElement(trHeader, "th", "Код события");
            CreateInnerTableElement(trHeader, "th", "Имя теста");
            CreateInnerTableElement(trHeader, "th", "Уровень события");
            CreateInnerTableElement(trHeader, "th", "Сообщение");
            thead.AppendChild(trHeader);
            table.AppendChild(thead);
            bodyElement.AppendChild(table);
            tableElement.AppendChild(bodyElement);
            htmldoc.DocumentNode.AppendChild(tableElement);
        }

        public void AddLogToTable(EventRecord evt)
        {
            string instanceName;
            string testName;
            // Both out values are ready to insert: either extracted XML text, the encoded machine
            // name, or a resource string.
            GetEventInfo(evt,out instanceName, out testName);
            // Each event gets its own tbody, so the table ends up with one tbody per logged row.
            var tbody = htmldoc.CreateElement("tbody");
            var bodyElement = htmldoc.CreateElement("tr");

            CreateInnerTableElement(bodyElement, "td", WebUtility.HtmlEncode(evt.LogName));
            CreateInnerTableElement(bodyElement, "td", WebUtility.HtmlEncode(evt.TimeCreated.ToString()));
            CreateInnerTableElement(bodyElement, "td", instanceName);
            CreateInnerTableElement(bodyElement, "td", WebUtility.HtmlEncode(evt.Id.ToString()));
            CreateInnerTableElement(bodyElement, "td", testName);
            CreateInnerTableElement(bodyElement, "td", WebUtility.HtmlEncode(evt.LevelDisplayName));
            CreateInnerTableElement(bodyElement, "td align='left'", WebUtility.HtmlEncode(SenderBase.GetEventDescriptionSafe(evt, true)));
            tbody.AppendChild(bodyElement);
            table.AppendChild(tbody);
        }

        private void GetEventInfo(EventRecord evt, out string instanceName, out string testName)
        {
            var str = evt.ToXml();
            // The instanceName field is preferred over instanceId. Contains searches the whole XML
            // text, so a match anywhere selects that branch.
            if (str.Contains("instanceName"))
            {
                instanceName = MonitoringHelper.GetSubstringByString("<Data Name='instanceName'>", "</Data>", str);
            }
            else if (str.Contains("instanceId"))
            {
                instanceName = MonitoringHelper.GetSubstringByString("<Data Name='instanceId'>", "</Data>", str);
            }
            else
            { 
                // Used when neither field name occurs in the XML; it is encoded here because the
                // caller inserts it unchanged.
                instanceName = WebUtility.HtmlEncode(evt.MachineName);
            }

            if (str.Contains("testName"))
            {
                testName = MonitoringHelper.GetSubstringByString("<Data Name='testName'>", "</Data>", str);
            } else
            {
                // Used as the test name when the event XML has no testName field.
                testName = Properties.Resources.LogMonitoring;
            }
        }

        public string GetHtmlString()
        {
            // Includes every row appended since Init.
            return htmldoc.DocumentNode.OuterHtml;
        }
    }
}
