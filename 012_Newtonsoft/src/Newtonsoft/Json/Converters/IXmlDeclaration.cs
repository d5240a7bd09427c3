/*
 * Abstracts an XML declaration node with a read-only version and settable encoding and standalone
 * values.
 */
using System;

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
    {
        string Version { get; }

        string Encoding { get; set; }

        string Standalone { get; set; }
    }
}
