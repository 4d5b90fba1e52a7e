/*
 * Holds the outcome of a solve: the main interface, the command to start, and one chosen
 * implementation per interface with its commands and bindings. It moves all of this to and from
 * XML. SaveXml builds a <selections> root with one <selection> child per implementation, which
 * holds <command> elements with <arg> children and then one element per binding from ToXml.
 * LoadXml reads the same shape back and fills in defaults for absent optional attributes. A wrong
 * root or a missing required attribute becomes InvalidDataException.
 */
using System.Xml.Linq;

namespace ZeroInstall.Model.Selection;

/// <summary>
/// The implementations chosen for an interface and its dependencies, and the command to start.
/// </summary>
public class Selections
{
    /// <summary>The main interface, whose implementation is started.</summary>
    public required FeedUri InterfaceUri { get; init; }

    /// <summary>The name of the command of the main implementation to start.</summary>
    public string Command { get; init; } = Model.Command.NameRun;

    /// <summary>The chosen implementations, one for each interface.</summary>
    public List<ImplementationSelection> Implementations { get; init; } = [];

    /// <summary>Saves the selections to an XML file that <see cref="LoadXml"/> reads back.</summary>
    public void SaveXml(string path)
        => new XDocument(new XElement("selections",
            new XAttribute("interface", InterfaceUri.Value),
            new XAttribute("command", Command),
            Implementations.Select(implementation => new XElement("selection",
                new XAttribute("interface", implementation.InterfaceUri.Value),
                new XAttribute("id", implementation.ID),
                implementation.LocalPath is {} localPath ? new XAttribute("local-path", localPath) : null,
                implementation.Commands.Select(command => new XElement("command",
                    new XAttribute("name", command.Name),
                    command.Path is {} commandPath ? new XAttribute("path", commandPath) : null,
                    command.Arguments.Select(argument => new XElement("arg", argument)))),
                implementation.Bindings.Select(ToXml))))).Save(path);

    /// <summary>Loads selections from an XML file written by <see cref="SaveXml"/>.</summary>
    /// <exception cref="IOException">The file could not be read.</exception>
    /// <exception cref="InvalidDataException">The file does not hold valid selections.</exception>
    public static Selections LoadXml(string path)
    {
        var root = XDocument.Load(path).Root;
        // The XName comparison includes the namespace, so only a root named selections in no
        // namespace passes, which is what SaveXml writes.
        if (root?.Name != "selections") throw new InvalidDataException($"{path} does not hold selections.");
        // An absent command attribute means the run command, both for the selections and for each
        // <command>. Every child of a <selection>, its <command> elements included, goes through
        // FromXml. Those and unknown names give null, which OfType<Binding> drops: two <command>
        // children and one <environment> child yield two commands and one binding. Everything
        // keeps document order.
        return new()
        {
            InterfaceUri = new(Required(root, "interface")),
            Command = (string?)root.Attribute("command") ?? Model.Command.NameRun,
            Implementations = root.Elements("selection").Select(selection => new ImplementationSelection
            {
                InterfaceUri = new(Required(selection, "interface")),
                ID = Required(selection, "id"),
                LocalPath = (string?)selection.Attribute("local-path"),
                Commands = selection.Elements("command").Select(command => new Command
                {
                    Name = (string?)command.Attribute("name") ?? Model.Command.NameRun,
                    Path = (string?)command.Attribute("path"),
                    Arguments = command.Elements("arg").Select(x => x.Value).ToList()
                }).ToList(),
                Bindings = selection.Elements().Select(FromXml).OfType<Binding>().ToList()
            }).ToList()
        };
    }

    /// <summary>
    /// A null Insert or Value gives a null attribute, which the XElement constructor skips. Mode is
    /// written in lower case, so Append becomes "append", and FromXml reads it back ignoring case.
    /// Any other binding type throws while the document is being built, so SaveXml fails before
    /// Save and writes no file.
    /// </summary>
    private static XElement ToXml(Binding binding) => binding switch
    {
        EnvironmentBinding environment => new("environment",
            new XAttribute("name", environment.Name),
            environment.Insert is {} insert ? new XAttribute("insert", insert) : null,
            environment.Value is {} value ? new XAttribute("value", value) : null,
            new XAttribute("mode", environment.Mode.ToString().ToLowerInvariant())),
        ExecutableInVar executable => new("executable-in-var", new XAttribute("name", executable.Name), new XAttribute("command", executable.Command)),
        ExecutableInPath executable => new("executable-in-path", new XAttribute("name", executable.Name), new XAttribute("command", executable.Command)),
        _ => throw new NotSupportedException($"Unknown binding type: {binding.GetType()}")
    };

    /// <summary>
    /// Only the three names that ToXml writes produce a binding. An absent mode means Prepend, and
    /// mode text that names no EnvironmentMode member makes Enum.Parse throw ArgumentException.
    /// </summary>
    private static Binding? FromXml(XElement element) => element.Name.LocalName switch
    {
        "environment" => new EnvironmentBinding
        {
            Name = Required(element, "name"),
            Insert = (string?)element.Attribute("insert"),
            Value = (string?)element.Attribute("value"),
            Mode = element.Attribute("mode") is {} mode
                ? Enum.Parse<EnvironmentMode>(mode.Value, ignoreCase: true)
                : EnvironmentMode.Prepend
        },
        "executable-in-var" => new ExecutableInVar {Name = Required(element, "name"), Command = (string?)element.Attribute("command") ?? Model.Command.NameRun},
        "executable-in-path" => new ExecutableInPath {Name = Required(element, "name"), Command = (string?)element.Attribute("command") ?? Model.Command.NameRun},
        _ => null
    };

    /// <summary>
    /// A missing attribute casts to null and throws, for example "&lt;selection&gt; lacks the
    /// attribute 'id'." A present but empty attribute passes as the empty string.
    /// </summary>
    private static string Required(XElement element, string attribute)
        => (string?)element.Attribute(attribute) ?? throw new InvalidDataException($"<{element.Name}> lacks the attribute '{attribute}'.");
}
