/*
 * Template record whose rule ids are stored together in a single string instead of a list, with
 * default and enabled flags.
 */
namespace NortaVio.DSS.SignatureServer.Models
{
    public class ProcessingTemplate
    {
        public int ID { get; set; }
        public string Description { get; set; }
        public string ProcessingRulesIds { get; set; }
        public bool IsDefault { get; set; }
        public bool IsEnabled { get; set; }
    }
}
