/*
 * Answers one-line XML script requests. HandleCommand parses the request and sends it by root name
 * to List or Call. Any exception along the way becomes the error reply. Call finds the object
 * through FindObject and the member through FindMember, which also receives the number of
 * arguments. It converts each arg to its parameter type, calls Invoke, and writes the value back
 * as text. Enum arguments are read case-insensitively, and other types through Convert.ChangeType.
 * Floating-point results use the round-trip "R" format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace RALDAREN.Scripting
{
  /// <summary>
  /// Script requests and replies as XML documents of one line each:
  /// &lt;list/&gt; is answered by &lt;objects&gt; describing every object and its members;
  /// &lt;call object="..." member="..."&gt;&lt;arg&gt;...&lt;/arg&gt;&lt;/call&gt; by &lt;result type="..."&gt;
  /// holding the returned value (an array as &lt;item&gt; elements, as are array arguments);
  /// anything that fails by &lt;error&gt;message&lt;/error&gt;. Numbers are in invariant culture.
  /// </summary>
  public class XMLScriptManager : ScriptManagerBase
  {
    public XMLScriptManager(string name, string description, string version)
      : base(name, description, version)
    {
    }

    public override string HandleCommand(string command)
    {
      // A new reply document is built for every request.
      XmlDocument reply = new XmlDocument();
      try
      {
        XmlDocument request = new XmlDocument();
        // Malformed XML throws here and gets an error reply.
        request.LoadXml(command);
        XmlElement root = request.DocumentElement;
        if (root.Name == "list")
          reply.AppendChild(List(reply));
        else if (root.Name == "call")
          reply.AppendChild(Call(reply, root));
        else
          throw new ArgumentException("Unknown request '" + root.Name + "'.");
      }
      catch (Exception e)
      {
        // Clears the reply so that the error element is its only root.
        reply.RemoveAll();
        reply.AppendChild(reply.CreateElement("error")).InnerText = e.Message;
      }
      // One line per reply: line breaks inside values are written as character references.
      return reply.OuterXml.Replace("\r", "&#xD;").Replace("\n", "&#xA;");
    }

    private XmlElement List(XmlDocument doc)
    {
      XmlElement objects = doc.CreateElement("objects");
      // Name, description and version come from the base manager.
      objects.SetAttribute("name", Name);
      objects.SetAttribute("description", Description);
      objects.SetAttribute("version", Version);
      foreach (KeyValuePair<string, IScriptable> entry in GetObjects())
      {
        XmlElement obj = (XmlElement)objects.AppendChild(doc.CreateElement("object"));
        obj.SetAttribute("name", entry.Key);
        obj.SetAttribute("description", entry.Value.Description);
        foreach (MethodInfo method in GetMembers(entry.Value))
        {
          XmlElement member = (XmlElement)obj.AppendChild(doc.CreateElement("member"));
          member.SetAttribute("name", GetScriptName(method));
          member.SetAttribute("description", GetAttribute(method).Description);
          // The short type name, such as "Double" or "Double[]".
          member.SetAttribute("type", method.ReturnType.Name);
          foreach (ParameterInfo parameter in method.GetParameters())
          {
            XmlElement param = (XmlElement)member.AppendChild(doc.CreateElement("param"));
            param.SetAttribute("name", parameter.Name);
            param.SetAttribute("type", parameter.ParameterType.Name);
          }
        }
      }
      return objects;
    }

    private XmlElement Call(XmlDocument doc, XmlElement request)
    {
      string obj_name = request.GetAttribute("object");
      IScriptable obj = FindObject(obj_name);
      // Only arg elements directly under call are read, in document order.
      XmlNodeList arg_nodes = request.SelectNodes("arg");
      MethodInfo method = FindMember(obj_name, obj, request.GetAttribute("member"), arg_nodes.Count);
      ParameterInfo[] parameters = method.GetParameters();
      object[] args = new object[arg_nodes.Count];
      for (int i = 0; i < args.Length; i++)
        args[i] = FromXml((XmlElement)arg_nodes[i], parameters[i]);
      object value = Invoke(obj, method, args);

      XmlElement result = doc.CreateElement("result");
      result.SetAttribute("type", method.ReturnType.Name);
      // An array result gives one item element per entry. A null result gives an empty element,
      // because Convert.ToString gives an empty string for null.
      if (value is Array && !(value is string))
        foreach (object item in (Array)value)
          result.AppendChild(doc.CreateElement("item")).InnerText = ToText(item);
      else
        result.InnerText = ToText(value);
      return result;
    }

    /// <summary>
    /// Array parameters read their values from item children. Any failure is raised again as an
    /// ArgumentException that names the parameter, such as "Bad argument 'count' (Int32): ...".
    /// </summary>
    private static object FromXml(XmlElement arg, ParameterInfo parameter)
    {
      Type type = parameter.ParameterType;
      try
      {
        if (!type.IsArray)
          return FromText(arg.InnerText, type);
        XmlNodeList items = arg.SelectNodes("item");
        Array array = Array.CreateInstance(type.GetElementType(), items.Count);
        for (int i = 0; i < items.Count; i++)
          array.SetValue(FromText(items[i].InnerText, type.GetElementType()), i);
        return array;
      }
      catch (Exception e)
      {
        throw new ArgumentException("Bad argument '" + parameter.Name + "' (" + type.Name + "): " + e.Message);
      }
    }

    private static object FromText(string text, Type type)
    {
      if (type.IsEnum)
        return Enum.Parse(type, text, true);
      // With the invariant culture, "1.5" reads as 1.5 for a Double on any machine.
      return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static string ToText(object value)
    {
      if (value is double || value is float)
        return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
  }
}
