using System;
using System.Collections.Generic;
using System.Linq;

namespace OblaVik.Models
{
    public class HelpItem
    {
        /// <summary>
        /// Liste des elements internes à l'aide
        /// </summary>
        public List<HelpItem> Items { get; set; }

        /// <summary>
        /// Ordre d'apparition
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Titre du l'élément.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Icone affichée de l'élément.
        /// </summary>
        public Uri Icon { get; set; }

        /// <summary>
        /// Contenu de l'élément.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Date de la dernière mise à jour.
        /// </summary>
        public DateTime UpdatedAt { get; set; }

        public HelpItem()
        {
        }

        public HelpItem(int order, string title, string content, string icon_source, DateTime updatedAt, IList<HelpItem> InsideItems = null)
        {
            // Items stays null when no inner items are given; otherwise ToList keeps a separate
            // list, so later changes to the caller's list do not show up here.
            if (InsideItems != null)
                Items = InsideItems.ToList();

            Order = order;
            Title = title;
            Content = content;

            // RelativeOrAbsolute accepts both a relative path and a full URI; a null icon_source
            // makes the Uri constructor throw.
            Icon = new Uri(icon_source, UriKind.RelativeOrAbsolute);
            UpdatedAt = updatedAt;
        }
    }
}
