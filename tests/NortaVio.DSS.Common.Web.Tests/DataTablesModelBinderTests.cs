/*
 * Checks that the DataTables model binder turns the flat form keys of a DataTables request into a
 * DataTablesParam, using an empty controller context and a value provider over the form.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.Web.Mvc;
using NortaVio.DSS.Common.Web.Helpers.DataTables;
using Xunit;

namespace NortaVio.DSS.Common.Web.Tests
{
    public class DataTablesModelBinderTests
    {
        private static DataTablesParam Bind(NameValueCollection form) =>
            (DataTablesParam)new DataTablesModelBinder().BindModel(new ControllerContext(), new ModelBindingContext
            {
                ValueProvider = new NameValueCollectionValueProvider(form, CultureInfo.InvariantCulture)
            });

        [Fact]
        public void DataTablesRequestIsBoundUpToTheFirstMissingOrderIndex()
        {
            // Order entries are read from index 0 upward and stop at the first missing index:
            // indexes 0 and 1 are bound, index 2 is absent so index 3 is ignored, and order[1] has
            // no dir and gets asc.
            var model = Bind(new NameValueCollection
            {
                { "draw", "3" }, { "start", "20" }, { "length", "10" },
                { "search[value]", "Иванов" }, { "search[regex]", "true" },
                { "order[0][column]", "2" }, { "order[0][dir]", "desc" },
                { "order[1][column]", "0" },
                { "order[3][column]", "5" },
            });

            Assert.Equal((3, 20, 10), (model.Draw, model.Start, model.Length));
            Assert.Equal(("Иванов", true), (model.Search.Value, model.Search.Regex));
            Assert.Equal(new[] { "2 desc", "0 asc" }, model.Order.ConvertAll(o => o.Column + " " + o.Dir));
        }

        [Fact]
        public void MissingValuesGiveDefaults()
        {
            var model = Bind(new NameValueCollection());

            // With no keys, the numbers default to zero, the search to null and false, and Order
            // is an empty list rather than null.
            Assert.Equal((0, 0, 0), (model.Draw, model.Start, model.Length));
            Assert.Equal((null, false), (model.Search.Value, model.Search.Regex));
            Assert.Empty(model.Order);
        }
    }
}
