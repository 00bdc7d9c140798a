// Stand-in for InspectorToolkit, an add-on for Unity's inspector: only the attribute that the code uses.
using System;

namespace InspectorToolkit
{
    public class ShowInInspectorAttribute : Attribute
    { }
}
