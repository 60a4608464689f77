// Stand-in for the MiniJSON parser (JSON.MiniJSON): objects become Hashtable, arrays ArrayList, whole
// numbers int (long when out of range), other numbers double; text that is not JSON gives null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace JSON
{
    public static class MiniJSON
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                Parser parser = new Parser(json);
                object value = parser.ParseValue();
                parser.SkipWhite();
                return parser.AtEnd ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private class Parser
        {
            private readonly string text;
            private int pos;

            public Parser(string text)
            {
                this.text = text;
            }

            public bool AtEnd
            {
                get { return pos >= text.Length; }
            }

            public void SkipWhite()
            {
                while (pos < text.Length && (text[pos] == ' ' || text[pos] == '\t' || text[pos] == '\n' || text[pos] == '\r' || text[pos] == '\uFEFF'))
                {
                    pos++;
                }
            }

            private char Next()
            {
                if (pos >= text.Length)
                {
                    throw new FormatException();
                }
                return text[pos++];
            }

            private void Expect(char c)
            {
                SkipWhite();
                if (Next() != c)
                {
                    throw new FormatException();
                }
            }

            private bool Take(char c)
            {
                SkipWhite();
                if (pos < text.Length && text[pos] == c)
                {
                    pos++;
                    return true;
                }
                return false;
            }

            public object ParseValue()
            {
                SkipWhite();
                char c = pos < text.Length ? text[pos] : '\0';
                if (c == '{')
                {
                    pos++;
                    Hashtable table = new Hashtable();
                    if (Take('}'))
                    {
                        return table;
                    }
                    do
                    {
                        SkipWhite();
                        Expect('"');
                        string key = ParseString();
                        Expect(':');
                        table[key] = ParseValue();
                    }
                    while (Take(','));
                    Expect('}');
                    return table;
                }
                if (c == '[')
                {
                    pos++;
                    ArrayList list = new ArrayList();
                    if (Take(']'))
                    {
                        return list;
                    }
                    do
                    {
                        list.Add(ParseValue());
                    }
                    while (Take(','));
                    Expect(']');
                    return list;
                }
                if (c == '"')
                {
                    pos++;
                    return ParseString();
                }
                if (c == '-' || (c >= '0' && c <= '9'))
                {
                    return ParseNumber();
                }
                if (Word("true"))
                {
                    return true;
                }
                if (Word("false"))
                {
                    return false;
                }
                if (Word("null"))
                {
                    return null;
                }
                throw new FormatException();
            }

            private bool Word(string word)
            {
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) == 0)
                {
                    pos += word.Length;
                    return true;
                }
                return false;
            }

            // After the opening quote, up to and including the closing one.
            private string ParseString()
            {
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    char c = Next();
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c < ' ')
                    {
                        throw new FormatException();
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    c = Next();
                    switch (c)
                    {
                        case '"': case '\\': case '/': sb.Append(c); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            if (pos + 4 > text.Length)
                            {
                                throw new FormatException();
                            }
                            sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
                            pos += 4;
                            break;
                        default: throw new FormatException();
                    }
                }
            }

            private object ParseNumber()
            {
                int start = pos;
                bool whole = true;
                if (text[pos] == '-')
                {
                    pos++;
                }
                int digits = Digits();
                if (digits == 0 || (digits > 1 && text[pos - digits] == '0'))
                {
                    throw new FormatException();
                }
                if (pos < text.Length && text[pos] == '.')
                {
                    pos++;
                    whole = false;
                    if (Digits() == 0)
                    {
                        throw new FormatException();
                    }
                }
                if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E'))
                {
                    pos++;
                    whole = false;
                    if (pos < text.Length && (text[pos] == '+' || text[pos] == '-'))
                    {
                        pos++;
                    }
                    if (Digits() == 0)
                    {
                        throw new FormatException();
                    }
                }
                string number = text.Substring(start, pos - start);
                int i;
                long l;
                if (whole && int.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
                {
                    return i;
                }
                if (whole && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                {
                    return l;
                }
                return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            private int Digits()
            {
                int start = pos;
                while (pos < text.Length && text[pos] >= '0' && text[pos] <= '9')
                {
                    pos++;
                }
                return pos - start;
            }
        }
    }
}
