/*
 * Holds one piece split from a template string: a type keyword such as "int" or "static" (null for
 * trailing plain text) and its text; ToString prints "type:text".
 */
using System;

namespace EVDANO.DAC.SystemSequence
{
    internal class TemplateStringStruct
    {

        public TemplateStringStruct(string type,string template)
        {
            this.Type = type;
            this.Template = template;
        }

        public string Type { get; set; }
        public string Template { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Type==null?"null":Type, Template);
        }
    }
}
