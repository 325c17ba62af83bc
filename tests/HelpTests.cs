/*
 * Serves a help index and topic files from a local server and checks what HelpViewModel builds
 * from them in its constructor. HelpServer and LanguageCode are static, so the test sets them and
 * restores them in finally. The LanguageCode collection keeps xUnit from running it alongside
 * other tests that change the language.
 */
using System;
using System.Linq;
using OblaVik.Languages;
using OblaVik.ViewModels.Mini;
using Xunit;

namespace OblaVik.Tests
{
    [Collection("LanguageCode")]
    public class HelpTests
    {
        [Fact]
        public void HelpViewModel_ReadsTopicsOfTheLanguageFromTheHelpServer()
        {
            string before = LanguageBase.LanguageCode;
            string server = HelpViewModel.HelpServer;
            using (var help = new LocalServer())
            {
                // The index lists topic files, and each one is fetched under the language code,
                // here en-US. Order is an attribute in the first topic and an element in the
                // others, and the test expects both to be read.
                help.Add("/Help/Help.xml", "<Help><HelpItem><File>search.xml</File></HelpItem><HelpItem><File>downloads.xml</File></HelpItem></Help>")
                    .Add("/Help/en-US/search.xml",
                        "<HelpItem Order=\"1\"><Title>Search</Title><Icon>http://127.0.0.1/search.png</Icon>" +
                        "<Content>Type and press Return.</Content><UpdatedAt>2014-05-01T10:30:00</UpdatedAt>" +
                        "<Items><HelpItem><Order>2</Order><Title>Advanced search</Title></HelpItem></Items></HelpItem>")
                    .Add("/Help/en-US/downloads.xml", "<HelpItem><Order>3</Order><Title>Downloads</Title><Items /></HelpItem>");
                HelpViewModel.HelpServer = help.Address + "/Help";
                LanguageBase.LanguageCode = "en-US";
                try
                {
                    var vm = new HelpViewModel();

                    // Topics follow the index order, which here also matches their Order values.
                    Assert.Equal(new[] { "Search", "Downloads" }, vm.HelpItems.Select(i => i.Title));
                    var search = vm.HelpItems[0];
                    // The first topic is selected without any call.
                    Assert.Same(search, vm.SelectedHelpItem);
                    Assert.Equal(1, search.Order);
                    Assert.Equal(new Uri("http://127.0.0.1/search.png"), search.Icon);
                    Assert.Equal("Type and press Return.", search.Content);
                    Assert.Equal(new DateTime(2014, 5, 1, 10, 30, 0), search.UpdatedAt);
                    // Subtopics come from the topic's last element.
                    Assert.Equal("Advanced search", search.Items.Single().Title);
                    Assert.Equal(2, search.Items.Single().Order);
                    Assert.Empty(vm.HelpItems[1].Items);

                    // Without the help server the help center still opens, with no topics.
                    HelpViewModel.HelpServer = help.Address + "/none";
                    Assert.Empty(new HelpViewModel().HelpItems);
                }
                finally
                {
                    HelpViewModel.HelpServer = server;
                    LanguageBase.LanguageCode = before;
                }
            }
        }
    }
}
