namespace NortaVio.DSS.Common.Notification.Entities
{
    /// <summary>
    /// Шаблон, использующийся при формировании сообщения
    /// </summary>
    public class FormatterTemplate
    {
        /// <summary>
        /// Parameterless constructor so the entity can be built by serializers and data mappers.
        /// </summary>
        public FormatterTemplate() { }

        /// <summary>
        /// Id шаблона
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Шаблон в формате `... {paramID1:param1} ... {paramID2:param2} ...`
        /// </summary>
        public string Template { get; set; }

        /// <summary>
        /// Id события, к которому привязан шаблон
        /// </summary>
        public int EventID { get; set; }

        /// <summary>
        /// Получатель сообщения
        /// </summary>
        public int Recipient { get;set; }

        /// <summary>
        /// Назначение сообщения
        /// </summary>
        public int Destination { get; set; }

        /// <summary>
        /// Идентификатор области
        /// </summary>
        public int? ScopeId { get; set; }
    }
}
