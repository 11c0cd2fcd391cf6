/*
 * Recursive-descent parser that computes a double directly, with no tree. Evaluate resets the
 * shared cursor, _pos, over _expr, and then each level calls the next tighter one: ParseSum,
 * ParseProduct, ParseUnary, ParsePrimary. Take skips whitespace and consumes one expected
 * character, so spacing is free everywhere. Because the parse state lives in fields, an instance
 * must evaluate one expression at a time. Failures are FormatExceptions that carry the expression
 * and the position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RALDAREN.Scripting.Expression
{
  /// <summary>
  /// Evaluates arithmetic expressions such as "2 * f1 - f2" or "NCO(fund, 140, fs)": numbers
  /// (invariant culture, with exponent), named Variables, calls of named Methods (each invoked
  /// with its evaluated arguments as doubles), + - * / ^, unary minus and parentheses.
  /// ^ binds tightest and from the right, then unary minus, then * /, then + -.
  /// </summary>
  public class ExpressionEvaluator
  {
    /// <summary>
    /// Lookups use the default string comparer, so names are case-sensitive.
    /// </summary>
    private Dictionary<string, double> _variables = new Dictionary<string, double>();
    private Dictionary<string, Delegate> _methods = new Dictionary<string, Delegate>();
    private string _expr;
    private int _pos;

    public ExpressionEvaluator()
    {
    }

    public Dictionary<string, double> Variables
    {
      get { return _variables; }
    }

    public Dictionary<string, Delegate> Methods
    {
      get { return _methods; }
    }

    /// <summary>
    /// True for a name that can stand in an expression: a letter or underscore, then letters,
    /// digits or underscores.
    /// </summary>
    public static bool CheckVariableName(string name)
    {
      // "_a1" passes. "2x" and the empty string fail.
      if (string.IsNullOrEmpty(name) || !(char.IsLetter(name[0]) || name[0] == '_'))
        return false;
      foreach (char c in name)
        if (!(char.IsLetterOrDigit(c) || c == '_'))
          return false;
      return true;
    }

    public double Evaluate(string expression)
    {
      _expr = expression;
      _pos = 0;
      // Any text left after a complete sum is an error: "1 2" fails at '2'.
      double value = ParseSum();
      SkipSpace();
      if (_pos < _expr.Length)
        throw Error("Unexpected '" + _expr[_pos] + "'");
      return value;
    }

    private double ParseSum()
    {
      // The loop makes + and - left-associative: "8 - 3 - 2" gives (8 - 3) - 2 = 3.
      double value = ParseProduct();
      while (true)
      {
        if (Take('+')) value += ParseProduct();
        else if (Take('-')) value -= ParseProduct();
        else return value;
      }
    }

    private double ParseProduct()
    {
      double value = ParseUnary();
      while (true)
      {
        if (Take('*')) value *= ParseUnary();
        else if (Take('/')) value /= ParseUnary();
        else return value;
      }
    }

    private double ParseUnary()
    {
      // "-2^2": the minus is taken first, and the recursion parses 2^2 = 4, giving -4.
      if (Take('-')) return -ParseUnary();
      if (Take('+')) return ParseUnary();
      double value = ParsePrimary();
      // The exponent is parsed by ParseUnary, which makes ^ right-associative and allows a sign.
      // "2^3^2" gives 2^9 = 512, and "2^-1" gives 0.5.
      if (Take('^')) value = System.Math.Pow(value, ParseUnary());
      return value;
    }

    private double ParsePrimary()
    {
      SkipSpace();
      if (Take('('))
      {
        double value = ParseSum();
        Expect(')');
        return value;
      }
      int start = _pos;
      // The scan accepts any run of digits and dots, and TryParse rejects forms such as "1.2.3" as
      // a bad number.
      if (_pos < _expr.Length && (char.IsDigit(_expr[_pos]) || _expr[_pos] == '.'))
      {
        while (_pos < _expr.Length && (char.IsDigit(_expr[_pos]) || _expr[_pos] == '.')) _pos++;
        if (_pos < _expr.Length && (_expr[_pos] == 'e' || _expr[_pos] == 'E'))
        {
          _pos++;
          if (_pos < _expr.Length && (_expr[_pos] == '+' || _expr[_pos] == '-')) _pos++;
          while (_pos < _expr.Length && char.IsDigit(_expr[_pos])) _pos++;
        }
        double number;
        if (!double.TryParse(_expr.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
          throw Error("Bad number '" + _expr.Substring(start, _pos - start) + "'");
        return number;
      }
      while (_pos < _expr.Length && (char.IsLetterOrDigit(_expr[_pos]) || _expr[_pos] == '_')) _pos++;
      string name = _expr.Substring(start, _pos - start);
      if (!CheckVariableName(name))
        throw Error(_pos < _expr.Length ? "Unexpected '" + _expr[_pos] + "'" : "Unexpected end");
      // A '(' right after a name makes it a call, and "f()" passes no arguments.
      if (Take('('))
      {
        List<object> args = new List<object>();
        if (!Take(')'))
        {
          // Each argument is a full sum, so "f(1 + 2, x)" passes 3 and the value of x.
          do args.Add(ParseSum()); while (Take(','));
          Expect(')');
        }
        Delegate method;
        if (!_methods.TryGetValue(name, out method))
          throw Error("Unknown method '" + name + "'");
        return Convert.ToDouble(method.DynamicInvoke(args.ToArray()));
      }
      double variable;
      if (!_variables.TryGetValue(name, out variable))
        throw Error("Unknown variable '" + name + "'");
      return variable;
    }

    private void SkipSpace()
    {
      while (_pos < _expr.Length && char.IsWhiteSpace(_expr[_pos])) _pos++;
    }

    private bool Take(char c)
    {
      SkipSpace();
      if (_pos < _expr.Length && _expr[_pos] == c)
      {
        _pos++;
        return true;
      }
      return false;
    }

    private void Expect(char c)
    {
      if (!Take(c))
        throw Error("'" + c + "' expected");
    }

    private FormatException Error(string message)
    {
      // The position is where the parse stopped.
      return new FormatException(message + " in expression \"" + _expr + "\" at " + _pos + ".");
    }
  }
}
