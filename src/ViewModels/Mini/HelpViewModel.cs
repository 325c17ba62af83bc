/*
 * Builds the help-center topic list from XML on the help server and tracks which topic is
 * selected. The constructor loads the topics, sets a title that depends on the language code, and
 * wires a command that changes the selection. Loading reads Help.xml for the list of topic files,
 * then reads each file from the current language's folder. Each file's HelpItem elements become
 * top-level items, with nested sub-items.
 */
using OblaVik.Extensions;
using OblaVik.Helpers;
using OblaVik.Languages;
using OblaVik.Models;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Input;
using System;

namespace OblaVik.ViewModels.Mini
{
    public class HelpViewModel : ViewModelBase
    {
        /// <summary>
        /// The help server's folder: it holds Help.xml and one folder of topic files per language.
        /// </summary>
        public static string HelpServer = "http://help.example/ForProgram/Help";

        private HelpItem selectedHelpItem;
        private List<HelpItem> helpItems;
        private ICommand setSelectedHelpItem;


        public HelpItem SelectedHelpItem
        {
            get
            {
                // With no explicit selection the first topic is shown. An empty list gives null.
                return selectedHelpItem == null ? HelpItems.FirstOrDefault() : selectedHelpItem;
            }
            set
            {
                selectedHelpItem = value;
                OnPropertyChanged(nameof(SelectedHelpItem));
            }
        }

        public List<HelpItem> HelpItems
        {
            get
            {
                return helpItems;
            }
            set
            {
                helpItems = value;
                OnPropertyChanged(nameof(HelpItems));
            }
        }

        public ICommand SetSelectedHelpItemCommand
        {
            get => setSelectedHelpItem;
            set => setSelectedHelpItem = value;
        }

        public HelpViewModel()
        {
            // This field is still unset in a new instance, so every construction loads from the
            // server.
            if (HelpItems == null)
            {
                // Without the help server the window opens with no topics.
                try { LoadHelpContent(); } catch (Exception) { }
            }

            Title = LanguageBase.LanguageCode.Equals("el-GR") ? "Κέντρο βοήθειας" : "Help center";

           
            // The parameter is cast with as, so a non-HelpItem clears the selection and the getter
            // falls back to the first topic.
            SetSelectedHelpItemCommand = new DelegateCommand(ob => SetSelectedHelpItem(ob as HelpItem));
        }

        private void SetSelectedHelpItem(HelpItem item)
        {
            SelectedHelpItem = item;
        }

        public void LoadHelpContent()
        {
            // The list is assigned before any download, so if a later file fails, the topics
            // already added stay visible.
            HelpItems = new List<HelpItem>();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the help files are not
            // fetched.
            doc.XmlResolver = null;
            doc.Load(HelpServer + "/Help.xml");

            XmlElement root = doc.DocumentElement;
            XmlNodeList nodeList = root.SelectNodes("/Help/HelpItem");


            foreach (XmlNode node in nodeList)
            {
                //Load each file

                XmlDocument topicDoc = new XmlDocument();
                topicDoc.XmlResolver = null;
                // For example, language "el-GR" and File "Start.xml" load
                // HelpServer/el-GR/Start.xml.
                topicDoc.Load($@"{HelpServer}/{LanguageBase.LanguageCode}/{node["File"].InnerText}");
                XmlNodeList topicNodes = topicDoc.DocumentElement.SelectNodes("/HelpItem");

                foreach (XmlNode nodeChild in topicNodes)
                {
                    HelpItem helpItem = XmlToClass.ConvertXmlToClass<HelpItem>(nodeChild);

                    if (helpItem.Items == null)
                    {
                        // If conversion filled no Items, the children of the topic element's last
                        // child node become its sub-items.
                        var child = nodeChild.LastChild;

                        if (child != null)
                        {
                            helpItem.Items = new List<HelpItem>();

                            foreach (XmlNode childChild in child.ChildNodes)
                            {
                                helpItem.Items.Add(XmlToClass.ConvertXmlToClass<HelpItem>(childChild));
                            }
                        }
                    }

                    // Sub-items are reached only through their parent's Items, not through this
                    // list.
                    HelpItems.Add(helpItem);
                }
            }
        }

    }
}
