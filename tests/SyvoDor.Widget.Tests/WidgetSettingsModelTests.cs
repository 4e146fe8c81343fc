/*
 * Checks that a new WidgetSettingsModel opens on the page of the stored conversion type, and that
 * this page alone is marked selected; a stored "Text" opens the MP3 page.
 */
using System;
using System.Linq;
using Xunit;

namespace SyvoDor.Widget.Tests
{
    public class WidgetSettingsModelTests
    {
        [Theory]
        [InlineData("Braille", typeof(BrailleViewModel))]
        [InlineData("Text", typeof(Mp3ViewModel))]
        public void OpensOnTheStoredConversionTypesPage(string stored, Type page)
        {
            InstalledSettings.Store(s => s.DefaultConversionType = stored);

            var model = new WidgetSettingsModel();

            Assert.IsType(page, model.CurrentPageViewModel);
            // Single also fails if more than one page is marked selected.
            Assert.Same(model.CurrentPageViewModel, model.PageViewModels.Single(x => x.SelectedConversionType));
        }
    }
}
