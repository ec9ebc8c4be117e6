/*
 * A model element identified by Id, with a Caption; the tests expect captions as report names.
 */
using System;

namespace ALNEVIO.RSProduction.Framework.UI.Model
{
    public class ModelItem
    {
        public Guid Id { get; set; }

        public string Caption { get; set; }
    }
}
