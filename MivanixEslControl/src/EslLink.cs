using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mivanix.EslControl
{
    /// <summary>
    /// One link of a label to a product: a row of DatabaseHelper.LinkTable (product ID, variant
    /// letter, MAC, and Layer when the table has that column). The web services return it, so its
    /// members travel as text.
    /// </summary>
    [DataContract]
    public class EslLink
    {
        /// <summary>The product ID.</summary>
        [DataMember]
        public string UniqueId { get; set; }

        public EslVariant eVariant { get; set; } = EslVariant.UNKNOWN;

        /// <summary>
        /// The variant's name (e.g. "EE290"), as the variant lists of the screens show it.
        /// </summary>
        [DataMember]
        public string Variant
        {
            get { return Enum.GetName(typeof(EslVariant), eVariant) ?? eVariant.ToString(); }
            set { eVariant = EslVariantInfo.Info(value).Variant; }
        }

        public MAC_Address MAC { get; set; } = new MAC_Address();

        [DataMember(Name = "MAC")]
        private string MacText
        {
            get { return MAC.IsValid ? MAC.ToString() : ""; }
            set { MAC = new MAC_Address(value); }
        }

        /// <summary>Null when the link has no layer.</summary>
        [DataMember]
        public string Layer { get; set; }

        public EslLink()
        {
        }

        /// <summary>
        /// A link from a link-table row: row[offset] the product ID, then the variant letter (or
        /// name), the MAC and, when present, the layer. Null, DBNull and "" read as absent.
        /// </summary>
        public EslLink(object[] row, int offset)
        {
            UniqueId = Text(row, offset);
            eVariant = EslVariantInfo.Info(Text(row, offset + 1)).Variant;
            MAC = new MAC_Address(Text(row, offset + 2));
            Layer = Text(row, offset + 3);
        }

        public EslLink(string id, EslVariant variant, MAC_Address mac, string layer)
        {
            UniqueId = id;
            eVariant = variant;
            MAC = mac ?? new MAC_Address();
            Layer = string.IsNullOrEmpty(layer) ? null : layer;
        }

        /// <summary>A link of no label and no product, for drawing a template of a variant.</summary>
        public EslLink(EslVariant variant)
        {
            eVariant = variant;
        }

        /// <summary>
        /// As EslLink(EslVariant), from a template's variant letters (or a variant name); the first
        /// letter counts.
        /// </summary>
        public EslLink(string variantLetters)
        {
            eVariant = EslVariantInfo.Info(variantLetters).Variant;
        }

        static string Text(object[] row, int index)
        {
            if (row == null || index >= row.Length || row[index] == null || row[index] is DBNull)
                return null;
            string text = row[index].ToString().Trim();
            return text.Length == 0 ? null : text;
        }

        /// <summary>
        /// Links (unlink false) or unlinks (true) each label of the list, and saves the link table
        /// once.
        /// </summary>
        public static void LinkEsls(List<EslLink> links, bool unlink)
        {
            foreach (EslLink link in links)
                DatabaseHelper.SetLink(link.UniqueId, link.eVariant, link.MAC, link.Layer, unlink);
            DatabaseHelper.SaveLinks(false);
        }

        /// <summary>
        /// Links a label to product id (a new row, or its row changed), or unlinks it (its row
        /// removed), and saves the link table. With no variant given, a new row takes the variant
        /// the MAC tells, and a changed row keeps its own.
        /// </summary>
        public static void LinkEsl(string id, EslVariant? variant, MAC_Address mac, string layer, bool unlink)
        {
            DatabaseHelper.SetLink(id, variant, mac, layer, unlink);
            DatabaseHelper.SaveLinks(false);
        }
    }
}
