/*
 * Evaluates infix expressions over numbers, strings, booleans, null and named variables, giving a
 * Literal. Evaluate drives the pipeline. Tokenize splits the text with a regex and turns each
 * piece into a paren, operator or operand token, checking each one against the token to its left.
 * Parse reorders the tokens into postfix with the shunting-yard method, using operator priority
 * and associativity. Evaluate then runs the postfix list on a stack, reading variables from a
 * per-instance dictionary at that moment, so they must be set before the call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ScriptEngine
{
	public class Expression
	{
		public enum OperandType
		{
			Literal,
			Variable
		}

		private static class ErrorMessages
		{
			public static readonly string UnexpectedToken = "SyntaxError: Unexpected token {0}";
			public static readonly string UnexpectedNumber = "SyntaxError: Unexpected number";
			public static readonly string UnexpectedString = "SyntaxError: Unexpected string";
			public static readonly string UnexpectedIdentifier = "SyntaxError: Unexpected identifier";
			public static readonly string UnexpectedEOS = "SyntaxError: Unexpected end of input";
		}

		private static class Symbols
		{
			public static readonly string LParen = "(", RParen = ")";
			public static readonly string Not = "!";
			public static readonly string Plus = "+", Minus = "-", Multiplication = "*", Division = "/", Modulo = "%";
			public static readonly string Less = "<", Greater = ">", LessEqual = "<=", GreaterEqual = ">=", Equal = "==", NotEqual = "!=";
			public static readonly string And = "&&", Or = "||";
		}

		/// <summary>
		/// Alternatives are tried in order at each position, so two-character operators win over
		/// their one-character prefixes, and a '-' is always split off on its own; negative numbers
		/// therefore come from unary minus, not from the number literal. Quoted strings may hold
		/// spaces and backslash escapes. The last alternative catches any other non-space run, such
		/// as '=b', which then fails every token parser and is rejected as ILLEGAL.
		/// </summary>
		private static readonly Regex _tokenSplitRegex = new Regex(string.Format(
			"{0}|{1}|{2}|{3}|{4}",
			@">=|<=|==|!=|&&|\|\|",
			@"[()!+\-*/%<>]",
			@"""(?:[^\\""]|\\.)*""",
			@"[^\s()!+\-*/%<>=&|""]+",
			@"[^\s]+"
		));

		/// <summary>
		/// Keyed by the exact name string; names may contain dots, so "a.b" is one key, not a path.
		/// </summary>
		private Dictionary<string, Literal> _variableMap = new Dictionary<string, Literal>();

		#region Variables

		public bool VariableExists(string name)
		{
			return _variableMap.ContainsKey(name);
		}

		public Literal GetVariable(string name)
		{
			// An unset name reads as a fresh null Literal rather than throwing, so missing
			// variables act like null in expressions.
			return (VariableExists(name) == false) ? new Literal() : _variableMap[name];
		}

		public void SetVariable(string name, float value)
		{
			_variableMap[name] = new Literal(value);
		}

		public void SetVariable(string name, string value)
		{
			_variableMap[name] = new Literal(value);
		}

		public void SetVariable(string name, bool value)
		{
			_variableMap[name] = new Literal(value);
		}

		public void SetVariable(string name, Literal value)
		{
			_variableMap[name] = value;
		}

		public bool RemoveVariable(string name)
		{
			return _variableMap.Remove(name);
		}

		public void RemoveAllVariables()
		{
			_variableMap.Clear();
		}

		#endregion

		/// <summary>
		/// Evaluate the specified exp.
		/// </summary>
		public Literal Evaluate(string exp)
		{
			// Any failure in tokenizing, parsing or applying an operator is caught below, logged,
			// and turned into a null Literal, so a syntax error and an expression that really
			// yields null return the same thing.
			try {
				// Parse expression
				var outputs = Parse(exp);

				// Evaluate expression
				var stack = new Stack<Literal>();
				// Operands are pushed; each operator pops its inputs and pushes one result, so a
				// well-formed list leaves exactly one value. Example: "1 + 2 * 3" arrives as 1 2 3
				// * +, giving 6, then 7.
				outputs.ForEach(token => {
					switch (token.TokenType) {
					case TokenType.Operator:
						var op = token as OperatorToken;

						// The right operand is on top, so it is popped first; unary operators take
						// only that one and leave left null.
						var right = stack.Pop();
						var left = (op.Arity != ArityType.Binary) ? null : stack.Pop();

						switch (op.Type) {
						case OperatorType.Not:
							stack.Push(!right);
							break;
						case OperatorType.Positive:
							stack.Push(+right);
							break;
						case OperatorType.Negative:
							stack.Push(-right);
							break;
						case OperatorType.Multiplication:
							stack.Push(left * right);
							break;
						case OperatorType.Division:
							stack.Push(left / right);
							break;
						case OperatorType.Modulo:
							stack.Push(left % right);
							break;
						case OperatorType.Addition:
							stack.Push(left + right);
							break;
						case OperatorType.Subtraction:
							stack.Push(left - right);
							break;
						case OperatorType.Less:
							stack.Push(left < right);
							break;
						case OperatorType.Greater:
							stack.Push(left > right);
							break;
						case OperatorType.LessEqual:
							stack.Push(left <= right);
							break;
						case OperatorType.GreaterEqual:
							stack.Push(left >= right);
							break;
						case OperatorType.Equal:
							stack.Push(left == right);
							break;
						case OperatorType.NotEqual:
							stack.Push(left != right);
							break;
						// These go through Literal's true/false and &/| operators, so the result
						// is one of the two operands, not a bool. Both sides were already computed
						// earlier in the postfix list, so nothing is skipped.
						case OperatorType.And:
							stack.Push((left) && (right));
							break;
						case OperatorType.Or:
							stack.Push((left) || (right));
							break;
						}
						break;
					case TokenType.Operand:
						// A variable is looked up now, not when tokenizing, so its current value
						// in the map is used.
						var v = (token as OperandToken).Type == OperandType.Variable
							? GetVariable((token as VariableToken).VariableName)
							: (token as LiteralToken).Literal;

						stack.Push(v);
						break;
					}
				});

				// For empty input nothing was pushed, so this Pop throws and the catch returns a
				// null Literal after logging.
				return stack.Pop();
			} catch (Exception e) {
				Debug.LogErrorFormat("[Expression] {0}\n{1}", e.Message, e.StackTrace);
			}

			return new Literal();
		}

		/// <summary>
		/// Parse the specified exp.
		/// </summary>
		private List<Token> Parse(string exp)
		{
			// Tokenize
			var tokens = Tokenize(exp);

			// Parse
			var outputs = new List<Token>();
			// Holds operators and '(' waiting for their place; operands go straight to the output
			// in input order.
			var stack = new Stack<Token>();

			tokens.ForEach(token => {
				switch (token.TokenType) {
				case TokenType.LParen:
					stack.Push(token);
					break;
				case TokenType.RParen:
					Token sToken;
					// Pops operators back to the matching '(', which is dropped; Tokenize has
					// already checked that parens balance, so one is always found.
					while ((sToken = stack.Pop()).TokenType != TokenType.LParen) {
						outputs.Add(sToken);
					}
					break;
				case TokenType.Operator:
					// Moves out waiting operators that must run first: those of higher priority,
					// or of equal priority when the new one is left-associative; a '(' stops the
					// loop so grouping holds. For "1 - 2 - 3" the second '-' pops the first,
					// giving 1 2 - 3 -. Unary operators are right-associative, so "- - 1" stacks
					// both and becomes 1 - -.
					while (stack.Count > 0) {
						if (stack.Peek().TokenType != TokenType.Operator) break;

						var op = token as OperatorToken;
						var sOp = stack.Peek() as OperatorToken;

						if (op.Priority < sOp.Priority) {
							outputs.Add(stack.Pop());
						} else if (op.Priority == sOp.Priority && op.Associativity == AssociativityType.Left) {
							outputs.Add(stack.Pop());
						} else {
							break;
						}
					}
					stack.Push(token);
					break;
				case TokenType.Operand:
					outputs.Add(token);
					break;
				}
			});

			// Remaining operators run last, top of stack first; no '(' is left here because every
			// one was matched.
			while (stack.Count > 0) {
				outputs.Add(stack.Pop());
			}

			return outputs;
		}

		/// <summary>
		/// Tokenize the specified exp.
		/// </summary>
		private List<Token> Tokenize(string exp)
		{
			var tokens = new List<Token>();

			// Match parens
			var lParenCount = 0;
			Token lastToken = null;
			Token token = null;
			// The previous token is kept because operator arity and every Validate call depend on
			// the left neighbour.
			foreach (Match m in _tokenSplitRegex.Matches(exp)) {
				var str = m.Value;

				// Match parens
				if (str == ParenToken.Left.Symbol) {
					token = ParenToken.Left;
					lParenCount++;
				}
				if (str == ParenToken.Right.Symbol) {
					token = ParenToken.Right;
					lParenCount--;
					// A negative count means a ')' came before its '(', and this is caught as soon
					// as it happens, before Validate.
					if (lParenCount < 0) {
						throw new Exception(string.Format(ErrorMessages.UnexpectedToken, ParenToken.Right.Symbol));
					}
				}

				// Operators are tried first, then literals, then variables, so "true", "false" and
				// "null" become literals and never variable names.
				if (token == null) {
					// Match operator
					token = OperatorToken.Find(str, lastToken);
					if (token == null) {
						// Match operand
						token = LiteralToken.Parse(str);
					}
					if (token == null) {
						token = VariableToken.Parse(str);
					}
					if (token == null) {
						throw new Exception(string.Format(ErrorMessages.UnexpectedToken, "ILLEGAL"));
					}
				}

				// Throws when this token cannot follow the previous one, for example two operands
				// in a row or a binary operator after '('.
				token.Validate(lastToken);

				// Add to list
				tokens.Add(token);

				lastToken = token;
				token = null;
			}

			#region Validate tokens

			// Rejects input ending in an operator or '(', then any '(' still open; empty input
			// passes both checks.
			Token.EOF.Validate(lastToken);
			if (lParenCount != 0) {
				throw new Exception(ErrorMessages.UnexpectedEOS);
			}

			#endregion

			return tokens;
		}

		private enum TokenType
		{
			LParen,
			RParen,
			Operator,
			Operand,
			EOF
		}

		private abstract class Token
		{
			public static readonly EOFToken EOF = new EOFToken();

			public abstract TokenType TokenType { get; }

			public abstract void Validate(Token left);
		}

		#region EOF Token

		private class EOFToken : Token
		{
			public override TokenType TokenType {
				get { return TokenType.EOF; }
			}

			/// <summary>
			/// End of input is accepted after nothing, an operand or ')', but not after '(' or an
			/// operator still waiting for its right side.
			/// </summary>
			public override void Validate(Token left)
			{
				if (left == null) {
					return;
				}

				// Validate left side
				switch (left.TokenType) {
				case TokenType.LParen:
				case TokenType.Operator:
					throw new Exception(ErrorMessages.UnexpectedEOS);
				}
			}
		}

		#endregion

		#region Paren Token

		private abstract class ParenToken : Token
		{
			public static readonly LParenToken Left = new LParenToken();
			public static readonly RParenToken Right = new RParenToken();

			public abstract string Symbol { get; }
		}

		private class LParenToken : ParenToken
		{
			public override TokenType TokenType { get { return TokenType.LParen; } }

			public override string Symbol { get { return Symbols.LParen; } }

			/// <summary>
			/// '(' may start the input or follow '(' or an operator; after an operand or ')' it is
			/// rejected.
			/// </summary>
			public override void Validate(Token left)
			{
				if (left == null) {
					return;
				}

				// Validate left side
				switch (left.TokenType) {
				case TokenType.RParen:
				case TokenType.Operand:
					throw new Exception(string.Format(ErrorMessages.UnexpectedToken, Symbol));
				}
			}

			public override string ToString()
			{
				return string.Format("[LParenToken: Symbol={0}]", Symbol);
			}
		}

		private class RParenToken : ParenToken
		{
			public override TokenType TokenType { get { return TokenType.RParen; } }

			public override string Symbol { get { return Symbols.RParen; } }

			/// <summary>
			/// ')' needs a finished operand to its left, so it cannot start the input, follow '('
			/// directly (empty parens) or follow an operator.
			/// </summary>
			public override void Validate(Token left)
			{
				if (left == null) {
					// SyntaxError: Invalid or unexpected token
					throw new Exception(string.Format(ErrorMessages.UnexpectedToken, Symbol));
				}

				// Validate left side
				switch (left.TokenType) {
				case TokenType.LParen:
				case TokenType.Operator:
					throw new Exception(string.Format(ErrorMessages.UnexpectedToken, Symbol));
				}
			}

			public override string ToString()
			{
				return string.Format("[RParenToken: Symbol={0}]", Symbol);
			}
		}

		#endregion

		#region Operator Token

		private enum OperatorType
		{
			Not,
			Positive,
			Negative,
			Multiplication,
			Division,
			Modulo,
			Addition,
			Subtraction,
			Less,
			Greater,
			LessEqual,
			GreaterEqual,
			Equal,
			NotEqual,
			And,
			Or
		}

		private enum ArityType
		{
			Unary,
			Binary
		}

		private enum AssociativityType
		{
			Left,
			Right
		}

		private class OperatorToken : Token
		{
			public OperatorToken(string symbol, OperatorType type, ArityType arity, AssociativityType associativity, int priority)
			{
				Symbol = symbol;
				Type = type;
				Arity = arity;
				Associativity = associativity;
				Priority = priority;
			}

			/// <summary>
			/// Higher Priority binds tighter, from the unary operators at 7 down to || at 1. '+'
			/// and '-' each appear twice, unary and binary, and Find picks between them by the left
			/// token; every other symbol has one entry.
			/// </summary>
			private static readonly List<OperatorToken> _list = new List<OperatorToken>() {
				new OperatorToken(Symbols.Not, OperatorType.Not, ArityType.Unary, AssociativityType.Right, 7),
				new OperatorToken(Symbols.Plus, OperatorType.Positive, ArityType.Unary, AssociativityType.Right, 7),
				new OperatorToken(Symbols.Minus, OperatorType.Negative, ArityType.Unary, AssociativityType.Right, 7),

				new OperatorToken(Symbols.Multiplication, OperatorType.Multiplication, ArityType.Binary, AssociativityType.Left, 6),
				new OperatorToken(Symbols.Division, OperatorType.Division, ArityType.Binary, AssociativityType.Left, 6),
				new OperatorToken(Symbols.Modulo, OperatorType.Modulo, ArityType.Binary, AssociativityType.Left, 6),

				new OperatorToken(Symbols.Plus, OperatorType.Addition, ArityType.Binary, AssociativityType.Left, 5),
				new OperatorToken(Symbols.Minus, OperatorType.Subtraction, ArityType.Binary, AssociativityType.Left, 5),

				new OperatorToken(Symbols.Less, OperatorType.Less, ArityType.Binary, AssociativityType.Left, 4),
				new OperatorToken(Symbols.Greater, OperatorType.Greater, ArityType.Binary, AssociativityType.Left, 4),
				new OperatorToken(Symbols.LessEqual, OperatorType.LessEqual, ArityType.Binary, AssociativityType.Left, 4),
				new OperatorToken(Symbols.GreaterEqual, OperatorType.GreaterEqual, ArityType.Binary, AssociativityType.Left, 4),

				new OperatorToken(Symbols.Equal, OperatorType.Equal, ArityType.Binary, AssociativityType.Left, 3),
				new OperatorToken(Symbols.NotEqual, OperatorType.NotEqual, ArityType.Binary, AssociativityType.Left, 3),

				new OperatorToken(Symbols.And, OperatorType.And, ArityType.Binary, AssociativityType.Left, 2),

				new OperatorToken(Symbols.Or, OperatorType.Or, ArityType.Binary, AssociativityType.Left, 1),
			};

			public static OperatorToken Find(string symbol, Token left)
			{
				// '+' or '-' is unary at the start, after '(' or after another operator, and
				// binary otherwise: in "2 - -3" the first is subtraction and the second negation.
				// Returns null for text that is no operator.
				if (symbol == Symbols.Plus || symbol == Symbols.Minus) {
					var arity = ArityType.Binary;
					if (left == null || left.TokenType == TokenType.LParen || left.TokenType == TokenType.Operator) {
						arity = ArityType.Unary;
					}
					return _list.Find(x => x.Symbol == symbol && x.Arity == arity);
				}
				return _list.Find(x => x.Symbol == symbol);
			}

			public override TokenType TokenType {
				get { return TokenType.Operator; }
			}

			public string Symbol { get; private set; }

			public OperatorType Type { get; private set; }

			public ArityType Arity { get; private set; }

			public AssociativityType Associativity { get; private set; }

			public int Priority { get; private set; }

			public override void Validate(Token left)
			{
				// A unary operator applies to what is on its right, so it must not follow a value;
				// a binary operator needs a value, an operand or ')', on its left.
				switch (Arity) {
				// unary operator validator
				case ArityType.Unary:
					if (left != null) {
						switch (left.TokenType) {
						case TokenType.RParen:
						case TokenType.Operand:
							// SyntaxError: Unexpected token
							throw new Exception(string.Format(ErrorMessages.UnexpectedToken, Symbol));
						}
					}
					break;
				// binary operator validator
				case ArityType.Binary:
					if (left == null || left.TokenType == TokenType.LParen || left.TokenType == TokenType.Operator) {
						// SyntaxError: Unexpected token
						throw new Exception(string.Format(ErrorMessages.UnexpectedToken, Symbol));
					}
					break;
				}
			}

			public override string ToString()
			{
				return string.Format("[OperatorToken: Symbol={0}, Type={1}, Arity={2}, Associativity={3}, Priority={4}]",
					Symbol, Type, Arity, Associativity, Priority);
			}
		}

		#endregion

		#region Operand Token

		private abstract class OperandToken : Token
		{
			public abstract OperandType Type { get; }

			public override TokenType TokenType {
				get { return TokenType.Operand; }
			}
		}

		private class LiteralToken : OperandToken
		{
			/// <summary>
			/// Matches a backslash and the one character after it, for decoding escapes inside
			/// string literals.
			/// </summary>
			private static readonly Regex _escapeReplaceRegex = new Regex(@"\\(.)");

			public override OperandType Type {
				get { return OperandType.Literal; }
			}

			public Literal Literal { get; private set; }

			/// <summary>
			/// Tries string, number, boolean, then null, and returns the first match or null if the
			/// text is none of these.
			/// </summary>
			public static LiteralToken Parse(string token)
			{
				var o = TryParseString(token);
				o = o ?? TryParseNumber(token);
				o = o ?? TryParseBoolean(token);
				o = o ?? TryParseNull(token);

				return o;
			}

			private static LiteralToken TryParseString(string token)
			{
				var length = token.Length;
				// Needs at least two characters with a double quote at each end; the quotes are
				// stripped before escapes are decoded.
				if (length > 1 && token[0] == '"' && token[length - 1] == '"') {
					return new LiteralToken() {
						Literal = new Literal(
							_escapeReplaceRegex.Replace(token.Substring(1, length - 2), match => {
								// \n, \r, \t, \v, \b and \f become control characters; any other
								// escaped character stands for itself, so \" gives a quote and \\
								// a backslash.
								var ch = match.Value[1];
								switch (ch) {
								case 'n':
									return "\n";
								case 'r':
									return "\r";
								case 't':
									return "\t";
								case 'v':
									return "\v";
								case 'b':
									return "\b";
								case 'f':
									return "\f";
								default:
									ch = match.Value[1];
									return ch.ToString();
								}
							})
						)
					};
				}
				return null;
			}

			private static LiteralToken TryParseNumber(string token)
			{
				float val;
				// Invariant culture makes '.' the decimal separator whatever the machine's locale.
				if (float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out val)) {
					return new LiteralToken() { Literal = new Literal(val) };
				}
				return null;
			}

			private static LiteralToken TryParseBoolean(string token)
			{
				if (token == "true" || token == "false") {
					return new LiteralToken() { Literal = new Literal(token == "true") };
				}
				return null;
			}

			private static LiteralToken TryParseNull(string token)
			{
				if (token == "null") {
					return new LiteralToken() { Literal = new Literal() };
				}
				return null;
			}

			public override void Validate(Token left)
			{
				if (left == null) {
					return;
				}

				// Validate left side
				switch (left.TokenType) {
				case TokenType.RParen:
				case TokenType.Operand:
					switch (Literal.Type) {
					case LiteralType.Number:
						throw new Exception(ErrorMessages.UnexpectedNumber);
					case LiteralType.String:
						throw new Exception(ErrorMessages.UnexpectedString);
					default:
						throw new Exception(string.Format(ErrorMessages.UnexpectedToken, (string)Literal));
					}
				}
			}

			public override string ToString()
			{
				return string.Format("[LiteralToken: Type={0}, Literal={1}]", Type, Literal);
			}
		}

		private class VariableToken : OperandToken
		{
			/// <summary>
			/// A name starts with a letter, '_' or '$' and continues with word characters, '$' or
			/// '.'.
			/// </summary>
			private static readonly Regex _variableRegex = new Regex(@"^[A-Za-z_$][\w$.]*$");

			public override OperandType Type {
				get { return OperandType.Variable; }
			}

			public string VariableName { get; private set; }

			public static VariableToken Parse(string token)
			{
				if (_variableRegex.IsMatch(token)) {
					return new VariableToken() { VariableName = token };
				}
				return null;
			}

			public override void Validate(Token left)
			{
				if (left == null) {
					return;
				}

				// Validate left side
				switch (left.TokenType) {
				case TokenType.RParen:
				case TokenType.Operand:
					// SyntaxError: Unexpected identifier
					throw new Exception(ErrorMessages.UnexpectedIdentifier);
				}
			}
		}

		#endregion
	}
}
