/*
 * Turns .tmx map files into compiled content that holds the map's XML text. The importer parses
 * the file into an XDocument, the pass-through processor hands it on unchanged, and the writer
 * stores it, naming the runtime type that reads it back.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TankWars.Pipeline
{
    [ContentImporter(".tmx", DisplayName = "TMX Importer", DefaultProcessor = "PassThroughProcessor")]
    public class TmxImporter : ContentImporter<XDocument>
    {
        public override XDocument Import(string filename, ContentImporterContext context)
        {
            return XDocument.Load(filename);
        }
    }

    [ContentTypeWriter]
    public class TmxWriter : ContentTypeWriter<XDocument>
    {
        protected override void Write(ContentWriter output, XDocument value)
        {
            // The whole document goes out as one serialized XML string, so the runtime reader must
            // read a single string.
            output.Write(value.ToString());
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "TankWars.Engine.Map.MapModelReader, TankWars";
        }
    }
}
