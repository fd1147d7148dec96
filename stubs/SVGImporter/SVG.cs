// Stand-in for the SVGImporter package's SVGAsset, SVGRenderer and SVGImage, written for this project:
// state only; an SVGRenderer is a Renderer, so it has visibility against the camera.
using UnityEngine;

namespace SVGImporter {
    /// <summary>A vector drawing; here only a name, art being a blank placeholder.</summary>
    public class SVGAsset : ScriptableObject {
        public SVGAsset() { }
        public SVGAsset(string name) { this.name = name; }
    }

    public class SVGRenderer : Renderer {
        public Color color = Color.white;
        public SVGAsset vectorGraphics;

        /// <summary>The renderer that draws the mesh: here the SVGRenderer itself (bounds, isVisible).</summary>
        public Renderer meshRenderer { get { return this; } }
    }

    public class SVGImage : UnityEngine.UI.Graphic { }
}
