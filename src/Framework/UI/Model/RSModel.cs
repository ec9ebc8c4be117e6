/*
 * Holds the plant's items; GetItem returns the first item with the given Id, or null when none
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALNEVIO.RSProduction.Framework.UI.Model
{
    public class RSModel
    {
        public List<ModelItem> Items { get; set; }

        public ModelItem GetItem(Guid id)
        {
            return this.Items.FirstOrDefault(x => x.Id == id);
        }
    }
}
