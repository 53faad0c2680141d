/*
 * Serializable data record linking an Element.Type to a tag, three SVG assets and a color.
 */
using System;
using UnityEngine;
using SVGImporter;

[Serializable]
public class TypeInfo
{
    public Element.Type Type;
    public string Tag;
    public SVGAsset Icon;
    public SVGAsset GameIcon;
    public SVGAsset Background;
    public Color Color;
}
