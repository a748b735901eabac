/*
 * Parses a sequence template string into SequenceTemplate objects. SplitTemplate scans the text
 * one character at a time into typed pieces: static text, bracketed "[type:text]" parts and
 * "{name}" bindings. TemplateStruct2Template maps each piece's type keyword to a template class.
 * Deserialize returns a single template on its own or wraps several in a ComplexSequenceTemplate,
 * and a blank string yields a default IntSequenceTemplate.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 模板反序列化器
    /// 
    /// </summary>
    internal class TemplateDeserializer
    {
        /// <summary>
        /// 反序列化一个单根模板或者一个序列组合
        /// </summary>
        /// <param name="templateString">模板字符串</param>
        /// <returns></returns>
        public static SequenceTemplate Deserialize(string templateString)
        {
            List<SequenceTemplate> result = new List<SequenceTemplate>();
            if (string.IsNullOrEmpty(templateString) || templateString.Trim()==string.Empty)
            {
                //空序列模板
                result.Add(new IntSequenceTemplate());
            }
            else
            {
                List<TemplateStringStruct> liststruct = SplitTemplate(templateString);

                result = TemplateStruct2Template(liststruct);
            }

            // "[int:1;1;NoRecycle]" comes back as one IntSequenceTemplate, while
            // "ORD[int:1;1;NoRecycle]" becomes a composite of static text followed by the counter.
            if (result.Count == 1)
            {
                return result[0];
            }
            else
            {
                ComplexSequenceTemplate temp = new ComplexSequenceTemplate();
                foreach (SequenceTemplate t in result)
                {
                    temp.SubTemplates.Add(t);
                }
                return temp;
            }

        }

        static List<TemplateStringStruct> SplitTemplate(string template)
        {
            List<TemplateStringStruct> result = new List<TemplateStringStruct>();

            if (string.IsNullOrEmpty(template) || template.Trim() == string.Empty)
            {
                //空序列模板
                result.Add(new TemplateStringStruct("int",null));
                return result;
            }


            // opening marks an open '[' whose content goes to sbOpenStackText without the
            // brackets; opening2 marks an open '{' collected in sbOpenStackText2 with its braces;
            // everything else goes to sbStaticText. For "ORD[now:yyyyMMdd]{Dept}" the pieces are
            // static "ORD", now "yyyyMMdd" and binding "{Dept}".
            bool opening = false;
            bool opening2 = false;
            StringBuilder sbStaticText = new StringBuilder();
            StringBuilder sbOpenStackText = new StringBuilder();
            StringBuilder sbOpenStackText2 = new StringBuilder();

            foreach(char c in template)
            {

                if (c == '[')
                {
                    // A '[' inside an open bracket is kept as text, so brackets do not nest; a new
                    // outer '[' first flushes any pending static text.
                    if (opening)
                    {
                        sbOpenStackText.Append(c);
                        continue;
                    }
                    else
                    {
                        if (sbStaticText.Length > 0)
                        {
                            result.Add(new TemplateStringStruct("static",sbStaticText.ToString()));
                            sbStaticText.Length = 0;
                        }
                        opening = true;
                        continue;
                    }
                }

                if (c == ']')
                {
                    // A stray ']' outside a bracket is treated as ordinary static text.
                    if (!opening)
                    {
                        sbStaticText.Append(c);
                        continue;
                    }
                    else
                    {
                        // The bracket's content, without the brackets, is classified by
                        // String2TemplateStruct.
                        string templatestring = sbOpenStackText.ToString();
                        result.Add(String2TemplateStruct(templatestring));

                        sbOpenStackText.Length = 0;
                        opening = false;
                        continue;
                    }
                }

                if (c == '{')
                {
                    // Inside a bracket '{' is plain content, so "[{Dept}]" reaches
                    // String2TemplateStruct as "{Dept}" and becomes a binding.
                    if (opening)
                        sbOpenStackText.Append(c);
                 
                    else
                    {
                        if (sbStaticText.Length > 0)
                        {
                            result.Add(new TemplateStringStruct("static",sbStaticText.ToString()));
                            sbStaticText.Length = 0;
                        }
                        opening2 = true;
                        sbOpenStackText2.Append(c);
                    }
                    continue;
                }



                if (c == '}')
                {
                    if (opening2)
                    {
                        opening2 = false;
                        sbOpenStackText2.Append(c);
                        // The binding piece keeps its braces; DataBindSequenceTemplate strips them
                        // later.
                        result.Add(new TemplateStringStruct("binding", sbOpenStackText2.ToString()));

                        sbOpenStackText2.Length = 0;
                    }
                    else
                    {
                        if (opening)
                        {
                            sbOpenStackText.Append(c);
                        }
                        else
                        {
                            sbStaticText.Append(c);
                        }
                        continue;
                    }
                }

                else
                {
                    if (opening)
                    {
                        sbOpenStackText.Append(c);
                        continue;
                    }

                    if (opening2)
                    {
                        sbOpenStackText2.Append(c);
                        continue;
                    }

                    sbStaticText.Append(c);
                    continue;
                }

            }

            // At the end, trailing static text is added with a null type, which
            // TemplateStruct2Template treats as static. Otherwise an unclosed bracket or brace is
            // still emitted, so "A[int:5" gives static "A" and int "5". Only the first non-empty
            // buffer in this else-if order is added.
            if (sbStaticText.Length > 0)
                result.Add(new TemplateStringStruct(null, sbStaticText.ToString()));
            else if (sbOpenStackText.Length > 0)
                result.Add(String2TemplateStruct(sbOpenStackText.ToString()));
            else if (sbOpenStackText2.Length > 0)
                result.Add(new TemplateStringStruct("binding", sbOpenStackText2.ToString()));

            return result;
        }


        static TemplateStringStruct String2TemplateStruct(string str)
        {
            // Braced content is a binding. Otherwise the text before the first ':' becomes the
            // lowercased type and the rest the template, so "NOW:yyMM" gives now and "yyMM".
            // Content without a ':' makes Substring throw ArgumentOutOfRangeException.
            if (str.StartsWith("{") && str.EndsWith("}"))
            {
                return new TemplateStringStruct("binding", str);
            }

            int pos = str.IndexOf(':');
           

            string type = str.Substring(0, pos).ToLower();
            string template = str.Substring(pos+1, str.Length - pos-1);
            return new TemplateStringStruct(type, template);
        }

        static List<SequenceTemplate> TemplateStruct2Template(List<TemplateStringStruct> list)
        {
            List<SequenceTemplate> result = new List<SequenceTemplate>();

            foreach (TemplateStringStruct str in list)
            {
                SequenceTemplate template;
                // A null or "static" type is plain text, both "binding" and "bind" map to
                // DataBindSequenceTemplate, and any other keyword throws NotSupportedException.
                if (string.IsNullOrEmpty(str.Type) || str.Type == "static")
                {
                    template = new StaticTextSequenceTemplate(str.Template);
                }
                else if (str.Type == "now")
                {
                    template = new DateTimeNowSequenceTemplate(str.Template);
                }
                else if (str.Type == "int")
                {
                    template = new IntSequenceTemplate(str.Template);
                }
                else if (str.Type == "binding" || str.Type == "bind")
                {
                    template = new DataBindSequenceTemplate(str.Template);
                }
                else if (str.Type == "ref")
                {
                    template = new ReferenceSequenceTemplate(str.Template);
                }
                else
                {
                    throw new NotSupportedException();
                }

                result.Add(template);
            }

            return result;
        }
    }

    
}
