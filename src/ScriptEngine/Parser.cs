/*
 * Scans script text in one pass and turns each tag into a command object. Parse skips whitespace
 * and ';' comments, uses FindTagEnd to find each tag's closing bracket, and hands the inside of
 * the tag to ParseTag. ParseTag reads the name with ReadWord, looks it up in CommandTypes, reads
 * key=value pairs with ReadValue, then creates the command and calls Initialize with the engine
 * and the pairs in order. The name-to-type map is built once per Parser, by reflection in
 * FindCommandTypes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Turns script text into the engine's command list.
    /// A script is a sequence of tags: [name key=value key="text with spaces" key={expression}].
    /// A value in braces is evaluated by the engine's Expression when read; any other value is
    /// plain text. A key may repeat to give a list parameter several values. Text after ';' up to
    /// the end of the line, outside a tag, is a comment. Command names are the Name of each
    /// command class's Command attribute, matched without regard to case; the commands known are
    /// those written for this engine's type, here or in the engine's own assembly.
    /// </summary>
    public class Parser
    {
        protected Engine engine;
        /// <summary>
        /// Null until CommandTypes is first read, then reused by every later Parse on this
        /// instance.
        /// </summary>
        protected Dictionary<string, Type> commandTypes;

        public Parser(Engine engine)
        {
            this.engine = engine;
        }

        protected Dictionary<string, Type> CommandTypes
        {
            get { return commandTypes ?? (commandTypes = FindCommandTypes(engine.GetType())); }
        }

        public List<AbstractCommand> Parse(string script)
        {
            List<AbstractCommand> commands = new List<AbstractCommand>();
            int pos = 0;
            // script must not be null; an empty script returns an empty list.
            int length = script.Length;
            while (pos < length)
            {
                char c = script[pos];
                if (char.IsWhiteSpace(c))
                {
                    pos++;
                }
                else if (c == ';')
                {
                    // Stops at the newline without consuming it, and the whitespace branch skips
                    // it next. A ';' starts a comment only here, between tags.
                    while (pos < length && script[pos] != '\n')
                    {
                        pos++;
                    }
                }
                else if (c == '[')
                {
                    int end = FindTagEnd(script, pos + 1);
                    if (end < 0)
                    {
                        Debug.LogErrorFormat("Tag is not closed: {0}", script.Substring(pos));
                        // Parsing stops at the first unclosed tag; the commands read before it are
                        // still returned.
                        break;
                    }
                    AbstractCommand command = ParseTag(script.Substring(pos + 1, end - pos - 1));
                    if (command != null)
                    {
                        commands.Add(command);
                    }
                    // For "[wait time=1] [x]", the first tag gives end 12, ParseTag gets "wait
                    // time=1", and scanning resumes at 13.
                    pos = end + 1;
                }
                else
                {
                    int lineEnd = script.IndexOf('\n', pos);
                    lineEnd = lineEnd < 0 ? length : lineEnd;
                    // Warns and drops the rest of that line, so a tag that follows stray text on
                    // the same line is dropped too.
                    Debug.LogWarningFormat("Text outside a tag is ignored: {0}", script.Substring(pos, lineEnd - pos).Trim());
                    pos = lineEnd;
                }
            }
            return commands;
        }

        protected AbstractCommand ParseTag(string tag)
        {
            int pos = 0;
            string name = ReadWord(tag, ref pos);
            Type type;
            if (string.IsNullOrEmpty(name) || !CommandTypes.TryGetValue(name, out type))
            {
                // An unknown or empty name drops only this tag, with an error; the rest of the
                // script still parses.
                Debug.LogErrorFormat("Unknown command: {0}", name);
                return null;
            }

            List<KeyValuePair<string, ParameterData>> dataList = new List<KeyValuePair<string, ParameterData>>();
            while (true)
            {
                SkipWhiteSpace(tag, ref pos);
                if (pos >= tag.Length)
                {
                    break;
                }
                string key = ReadWord(tag, ref pos);
                if (string.IsNullOrEmpty(key))
                {
                    // A character that cannot start a key, such as a stray '=', is logged and
                    // skipped one at a time.
                    Debug.LogErrorFormat("[{0}] Unexpected character '{1}'", name, tag[pos]);
                    pos++;
                    continue;
                }
                SkipWhiteSpace(tag, ref pos);
                // A key with no '=' keeps this default ParameterData.
                ParameterData data = new ParameterData();
                if (pos < tag.Length && tag[pos] == '=')
                {
                    pos++;
                    SkipWhiteSpace(tag, ref pos);
                    data = ReadValue(tag, ref pos);
                }
                // Kept as a list, not a dictionary, so duplicate keys and their order reach
                // Initialize.
                dataList.Add(new KeyValuePair<string, ParameterData>(key, data));
            }

            // The command type needs a public parameterless constructor.
            AbstractCommand command = Activator.CreateInstance(type) as AbstractCommand;
            command.Initialize(engine, dataList);
            return command;
        }

        protected static ParameterData ReadValue(string tag, ref int pos)
        {
            if (pos >= tag.Length)
            {
                return new ParameterData();
            }
            char open = tag[pos];
            if (open == '"' || open == '\'' || open == '{')
            {
                char close = open == '{' ? '}' : open;
                // Takes the first matching close character, so braces do not nest and quotes
                // cannot be escaped; with no close, the value runs to the end of the tag.
                int end = tag.IndexOf(close, pos + 1);
                end = end < 0 ? tag.Length : end;
                string value = tag.Substring(pos + 1, end - pos - 1);
                pos = Math.Min(end + 1, tag.Length);
                // The first argument is true only for the braced form; both quoted forms read as
                // plain text.
                return new ParameterData(open == '{', value, value);
            }
            int start = pos;
            // An unquoted value ends at the first whitespace, so "a=1 b=2" gives a the text "1".
            while (pos < tag.Length && !char.IsWhiteSpace(tag[pos]))
            {
                pos++;
            }
            string text = tag.Substring(start, pos - start);
            return new ParameterData(false, text, text);
        }

        protected static string ReadWord(string tag, ref int pos)
        {
            SkipWhiteSpace(tag, ref pos);
            StringBuilder builder = new StringBuilder();
            // Names and keys may contain letters, digits, '_' and '.'; any other character ends
            // the word, which may then be empty.
            while (pos < tag.Length && (char.IsLetterOrDigit(tag[pos]) || tag[pos] == '_' || tag[pos] == '.'))
            {
                builder.Append(tag[pos]);
                pos++;
            }
            return builder.ToString();
        }

        protected static void SkipWhiteSpace(string tag, ref int pos)
        {
            while (pos < tag.Length && char.IsWhiteSpace(tag[pos]))
            {
                pos++;
            }
        }

        /// <summary>
        /// The closing ']' of a tag, skipping any inside quotes or braces.
        /// </summary>
        protected static int FindTagEnd(string script, int pos)
        {
            char quote = '\0';
            for (; pos < script.Length; pos++)
            {
                char c = script[pos];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '{')
                {
                    // Inside braces only '}' ends the skip, so a quote inside an expression does
                    // not open a string, and a nested '{' is not counted.
                    quote = '}';
                }
                else if (c == ']')
                {
                    return pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Every concrete command (of the script engine's assembly or the engine's) whose engine type fits the given one,
        /// keyed by the Name of its Command attribute.
        /// </summary>
        protected static Dictionary<string, Type> FindCommandTypes(Type engineType)
        {
            Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            List<Type> candidates = new List<Type>(typeof (AbstractCommand).Assembly.GetTypes());
            if (engineType.Assembly != typeof (AbstractCommand).Assembly)
            {
                // Added after the script engine's own types, so when two commands share a name,
                // the later one overwrites the earlier in types[name] without warning.
                candidates.AddRange(engineType.Assembly.GetTypes());
            }
            foreach (Type type in candidates)
            {
                if (type.IsAbstract || !typeof (AbstractCommand).IsAssignableFrom(type) || !FitsEngine(type, engineType))
                {
                    continue;
                }
                foreach (object attr in type.GetCustomAttributes(false))
                {
                    // Matched by the attribute's simple type name through reflection, so any class
                    // named CommandAttribute counts, whatever its namespace.
                    if (attr.GetType().Name != "CommandAttribute")
                    {
                        continue;
                    }
                    PropertyInfo nameProperty = attr.GetType().GetProperty("Name");
                    string name = nameProperty == null ? null : nameProperty.GetValue(attr, null) as string;
                    if (!string.IsNullOrEmpty(name))
                    {
                        types[name] = type;
                    }
                }
            }
            return types;
        }

        protected static bool FitsEngine(Type commandType, Type engineType)
        {
            for (Type t = commandType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof (AbstractCommand<>))
                {
                    // For a command built on AbstractCommand<T>, the engine must be a T or derive
                    // from it: a command for a base engine fits a derived engine, but not the
                    // reverse.
                    return t.GetGenericArguments()[0].IsAssignableFrom(engineType);
                }
            }
            // A command with no generic base in its chain fits every engine.
            return true;
        }
    }
}
