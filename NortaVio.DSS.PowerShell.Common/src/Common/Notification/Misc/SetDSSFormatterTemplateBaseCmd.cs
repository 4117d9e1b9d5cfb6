/*
 * A cmdlet that replaces the text of an existing formatter template. It takes the ID and text
 * either as parameters or from a MessageTemplate piped in. The template is looked up by ID among
 * the manager's templates. Its text is then changed with SetTempalte, and the changed object is
 * passed to the manager's SetTemplate.
 */
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.Objects;
using System;
using System.Linq;
using System.Management.Automation;

namespace NortaVio.DSS.PowerShell.Common.Notification.Misc
{
    public class SetDssFormatterTemplateBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType => PsConfigurationType.FormatterTemplate;

        [ValidateNotNull]
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор шаблона", ParameterSetName = "ObjectNameOrIdParamSet")]
        public int TemplateID { get; set; }

        [Alias("t")]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, HelpMessage = "Строка-шаблон для плагина форматирования", ParameterSetName = "ObjectNameOrIdParamSet")]
        public string Template { get; set; }

        [ValidateNotNull]
        [Parameter(Mandatory = true, HelpMessage = "Объект шаблона сообщения", ValueFromPipeline = true, ParameterSetName = "InputObjectParamSet")]
        public MessageTemplate TargetObject { get; set; }

        protected override void ProcessRecordOverride()
        {
            switch (ParameterSetName)
            {
                case "ObjectNameOrIdParamSet":
                    break;
                // Only the ID and Template of the piped object are used. They overwrite the
                // parameter properties so that the code after the switch handles both parameter
                // sets the same way.
                case "InputObjectParamSet":
                    TemplateID = TargetObject.ID;
                    // An empty template text on the piped object is rejected before any lookup is
                    // done.
                    if (string.IsNullOrEmpty(TargetObject.Template))
                    {
                        throw new ArgumentException("В объекте шаблона сообщения, переданном через конвейер, не задан шаблон сообщения.");
                    }
                    Template = TargetObject.Template;
                    break;
                default:
                    throw new InvalidOperationException($"Набор параметров {ParameterSetName} не поддерживается. Укажите идентификатор шаблона сообщения, либо передайте объект шаблона сообщения через конвейер.");
            }

            // Templates are matched by ID alone. If several share an ID, the first one in the
            // sequence is changed.
            var template = GetManager<NotificationManagerFactory>().Templates.FirstOrDefault(x => x.ID == TemplateID);
            if (template == null)
            {
                throw new InvalidOperationException($"Не найден шаблон сообщения с идентификатором[{TemplateID}]");
            }

            template.SetTempalte(Template);
            GetManager<NotificationManagerFactory>().SetTemplate(template);
        }
    }
}
