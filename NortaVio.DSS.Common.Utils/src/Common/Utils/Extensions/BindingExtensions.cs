/*
 * Rebuilds a binding as a CustomBinding whose HTTP or HTTPS receive limit and text or MTOM reader
 * quotas are all set to one size. It takes the binding's element collection, finds each of the
 * four element kinds, adjusts only those present, then wraps the same collection.
 */
using System.ServiceModel.Channels;
using System.Xml;

namespace NortaVio.DSS.Common.Utils.Extensions
{
  public static class BindingExtensions
  {
    /// <summary>
    /// Возвращает модифицированную привязку, размер передаваемых сообщений внутри которой
    /// изменен на заданное значение (по умолчанию 1 ГБ).
    /// </summary>
    public static Binding CreateWithFixedMessageSize(this Binding bindingToFix, long size = 1073741824L)
    {
      BindingElementCollection bindingElements = bindingToFix.CreateBindingElements();

      TextMessageEncodingBindingElement textMessageEncodingBindingElement = bindingElements.Find<TextMessageEncodingBindingElement>();
      MtomMessageEncodingBindingElement mtomMessageEncodingBindingElement = bindingElements.Find<MtomMessageEncodingBindingElement>();
      HttpTransportBindingElement httpTransportBindingElement = bindingElements.Find<HttpTransportBindingElement>();
      HttpsTransportBindingElement httpsTransportBindingElement = bindingElements.Find<HttpsTransportBindingElement>();

      // The transport limit is a long, so size is assigned without a cast here.
      if (httpTransportBindingElement != null)
        httpTransportBindingElement.MaxReceivedMessageSize = size;

      if (httpsTransportBindingElement != null)
        httpsTransportBindingElement.MaxReceivedMessageSize = size;

      if (mtomMessageEncodingBindingElement != null)
      {
        // Buffer and quota fields are int: the default 1073741824 (2^30) fits below int.MaxValue
        // (2^31−1).
        mtomMessageEncodingBindingElement.MaxBufferSize =
          (int) size;

        //Размер передаваемых сообщений
        XmlDictionaryReaderQuotas quotas = mtomMessageEncodingBindingElement.ReaderQuotas;
        quotas.MaxArrayLength = (int) size;
        quotas.MaxBytesPerRead = (int) size;
        quotas.MaxStringContentLength = (int) size;
        quotas.MaxNameTableCharCount = (int) size;
        // Depth is not tied to size; it is only raised to at least a fresh quotas object's
        // default, never lowered.
        quotas.MaxDepth = System.Math.Max(quotas.MaxDepth, new XmlDictionaryReaderQuotas().MaxDepth);
      }

      if (textMessageEncodingBindingElement != null)
      {
        //Размер передаваемых сообщений
        XmlDictionaryReaderQuotas quotas = textMessageEncodingBindingElement.ReaderQuotas;
        quotas.MaxArrayLength = (int) size;
        quotas.MaxBytesPerRead = (int) size;
        quotas.MaxStringContentLength = (int) size;
        quotas.MaxNameTableCharCount = (int) size;
        quotas.MaxDepth = System.Math.Max(quotas.MaxDepth, new XmlDictionaryReaderQuotas().MaxDepth);
      }

      // The edits were made on elements inside bindingElements, so the new CustomBinding carries
      // them.
      return new CustomBinding(bindingElements);
    }
  }
}
