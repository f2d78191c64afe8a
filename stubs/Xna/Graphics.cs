// Stand-in for the XNA Framework 3.1 renderer: the device, effects, buffers, render states, models,
// textures, fonts and sprite batch keep what they are given and draw nothing. Strings drawn with
// SpriteBatch.DrawString go to the screen log.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public enum BufferUsage { None, WriteOnly }
    public enum PrimitiveType { PointList, LineList, TriangleList, TriangleStrip, TriangleFan }
    public enum VertexElementFormat { Single, Vector2, Vector3, Vector4, Color }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal, Color, TextureCoordinate, PointSize }
    public enum Blend { One, Zero, SourceAlpha, InverseSourceAlpha, DestinationAlpha }
    public enum BlendFunction { Add, Max }
    public enum CompareFunction { Always, Greater }
    public enum CullMode { None, CullClockwiseFace, CullCounterClockwiseFace }
    public enum TextureAddressMode { Wrap, Clamp }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None }
    public enum SurfaceFormat { Color }
    public enum DepthFormat { Depth24 }
    public enum MultiSampleType { None }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2 }

    public class PresentationParameters
    {
        public int BackBufferWidth, BackBufferHeight;
        public bool IsFullScreen;
        public MultiSampleType MultiSampleType;
        public int MultiSampleQuality;
        public DepthFormat AutoDepthStencilFormat;
    }

    public struct Viewport
    {
        public int Width, Height;
    }

    public class DisplayMode
    {
        /// <summary>
        /// Fixed at 1280 by 720; XNA reports the adapter's actual current mode.
        /// </summary>
        public int Width = 1280, Height = 720;
    }

    public class GraphicsAdapter
    {
        public DisplayMode CurrentDisplayMode = new DisplayMode();
    }

    public class GraphicsDeviceCreationParameters
    {
        public GraphicsAdapter Adapter = new GraphicsAdapter();
    }

    public class RenderState
    {
        public bool DepthBufferEnable = true, DepthBufferWriteEnable = true, AlphaBlendEnable, SeparateAlphaBlendEnabled, AlphaTestEnable, PointSpriteEnable;
        public BlendFunction AlphaBlendOperation;
        public Blend SourceBlend = Blend.One, DestinationBlend = Blend.Zero;
        public CompareFunction AlphaFunction;
        public int ReferenceAlpha;
        public CullMode CullMode = CullMode.CullCounterClockwiseFace;
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU, AddressV;
    }

    public class VertexStream
    {
        public VertexBuffer Source;
        public int OffsetInBytes, VertexStride;
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            Source = vb; OffsetInBytes = offsetInBytes; VertexStride = vertexStride;
        }
    }

    public class GraphicsDevice
    {
        public GraphicsDevice(int width, int height, bool fullScreen)
        {
            PresentationParameters = new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height, IsFullScreen = fullScreen };
            Viewport = new Viewport { Width = width, Height = height };
            CreationParameters = new GraphicsDeviceCreationParameters();
            RenderState = new RenderState();
            // Only one sampler, texture and vertex stream slot exist, at index 0. XNA's device
            // exposes several, so any higher index throws here.
            SamplerStates = new SamplerState[] { new SamplerState() };
            Textures = new Texture[1];
            Vertices = new VertexStream[] { new VertexStream() };
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; private set; }
        public GraphicsDeviceCreationParameters CreationParameters { get; private set; }
        public RenderState RenderState { get; private set; }
        public SamplerState[] SamplerStates { get; private set; }
        public Texture[] Textures { get; private set; }
        public VertexStream[] Vertices { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }
        public void SetRenderTarget(int index, RenderTarget2D target) { }
        public void DrawPrimitives(PrimitiveType type, int startVertex, int primitiveCount) { }
        public void DrawIndexedPrimitives(PrimitiveType type, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }
        public void DrawUserPrimitives<T>(PrimitiveType type, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct { }
    }

    public struct VertexElement
    {
        public short Stream, Offset;
        public VertexElementFormat Format;
        public VertexElementMethod Method;
        public VertexElementUsage Usage;
        public byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat format, VertexElementMethod method, VertexElementUsage usage, byte usageIndex)
        {
            Stream = stream; Offset = offset; Format = format; Method = method; Usage = usage; UsageIndex = usageIndex;
        }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { Elements = elements; }
        public VertexElement[] Elements { get; private set; }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;
        public const int SizeInBytes = 16;
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public const int SizeInBytes = 20;
        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate) { Position = position; TextureCoordinate = textureCoordinate; }
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };
    }

    /// <summary>Keeps its data; refuses more than it was made to hold, as XNA does.</summary>
    public class GraphicsBuffer
    {
        protected object data;
        public int SizeInBytes { get; protected set; }

        public void SetData<T>(T[] data) where T : struct { SetData(data, 0, data.Length); }

        public void SetData<T>(T[] data, int startIndex, int elementCount) where T : struct
        {
            if (elementCount * Marshal.SizeOf<T>() > SizeInBytes)
                throw new InvalidOperationException("The data is larger than the buffer.");
            T[] copy = new T[elementCount];
            Array.Copy(data, startIndex, copy, 0, elementCount);
            this.data = copy;
        }
    }

    public class VertexBuffer : GraphicsBuffer
    {
        public VertexBuffer(GraphicsDevice device, int sizeInBytes, BufferUsage usage) { SizeInBytes = sizeInBytes; }
        public VertexBuffer(GraphicsDevice device, Type vertexType, int elementCount, BufferUsage usage) { SizeInBytes = elementCount * Marshal.SizeOf(vertexType); }
    }

    public class IndexBuffer : GraphicsBuffer
    {
        public IndexBuffer(GraphicsDevice device, Type indexType, int elementCount, BufferUsage usage) { SizeInBytes = elementCount * Marshal.SizeOf(indexType); }
    }

    public class Texture
    {
    }

    /// <summary>A blank texture of a fixed small size.</summary>
    public class Texture2D : Texture
    {
        /// <summary>
        /// Always 64 by 64; XNA's Width and Height come from the loaded image.
        /// </summary>
        public int Width { get { return 64; } }
        public int Height { get { return 64; } }
    }

    public class RenderTarget2D
    {
        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format, MultiSampleType multiSample, int quality) { }
        /// <summary>
        /// Each call gives a new blank texture; XNA returns what was rendered to the target.
        /// </summary>
        public Texture2D GetTexture() { return new Texture2D(); }
    }

    public class DepthStencilBuffer
    {
        public DepthStencilBuffer(GraphicsDevice device, int width, int height, DepthFormat format, MultiSampleType multiSample, int quality) { }
    }

    public class EffectParameter
    {
        public object Value { get; private set; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
        public void SetValue(float value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
    }

    /// <summary>Holds any parameter set on it by name.</summary>
    public class EffectParameterCollection
    {
        Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name creates a parameter here. XNA's indexer returns null for a name the
        /// effect lacks, so a misspelt name passes here but fails in XNA.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter p;
                if (!parameters.TryGetValue(name, out p))
                    parameters[name] = p = new EffectParameter();
                return p;
            }
        }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public EffectTechnique() { Passes = new List<EffectPass> { new EffectPass() }; }
        public List<EffectPass> Passes { get; private set; }
    }

    /// <summary>A blank effect: one technique of one pass.</summary>
    public class Effect
    {
        public Effect(GraphicsDevice device)
        {
            GraphicsDevice = device;
            Parameters = new EffectParameterCollection();
            Techniques = new List<EffectTechnique> { new EffectTechnique() };
            CurrentTechnique = Techniques[0];
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public EffectParameterCollection Parameters { get; private set; }
        public List<EffectTechnique> Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }
        public void Begin() { }
        public void End() { }
        public Effect Clone(GraphicsDevice device) { return new Effect(device); }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device) : base(device) { }
        public Matrix World, View, Projection;
        public Vector3 DiffuseColor, AmbientLightColor, SpecularColor, EmissiveColor, FogColor;
        public float SpecularPower, Alpha = 1, FogStart, FogEnd;
        public bool FogEnabled, LightingEnabled;
        /// <summary>
        /// Only sets the flag; XNA's also sets up three directional lights and an ambient colour.
        /// </summary>
        public void EnableDefaultLighting() { LightingEnabled = true; }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
    }

    public class ModelMeshPart
    {
        public int StreamOffset, VertexStride, BaseVertex, NumVertices, StartIndex, PrimitiveCount;
        public VertexDeclaration VertexDeclaration;
    }

    public class ModelMesh
    {
        public string Name = "";
        public ModelBone ParentBone;
        public List<ModelMeshPart> MeshParts = new List<ModelMeshPart>();
        public List<Effect> Effects = new List<Effect>();
        public VertexBuffer VertexBuffer;
        public IndexBuffer IndexBuffer;
        public void Draw() { }
    }

    /// <summary>A blank model: one bone, one mesh, one part and one BasicEffect.</summary>
    public class Model
    {
        public Model(GraphicsDevice device)
        {
            ModelBone bone = new ModelBone();
            Bones = new List<ModelBone> { bone };
            ModelMesh mesh = new ModelMesh { ParentBone = bone, VertexBuffer = new VertexBuffer(device, 0, BufferUsage.None), IndexBuffer = new IndexBuffer(device, typeof(short), 0, BufferUsage.None) };
            mesh.MeshParts.Add(new ModelMeshPart());
            mesh.Effects.Add(new BasicEffect(device));
            Meshes = new List<ModelMesh> { mesh };
        }

        public List<ModelBone> Bones { get; private set; }
        public List<ModelMesh> Meshes { get; private set; }

        /// <summary>
        /// Writes identity for each bone; XNA combines each bone's transform with its parents'.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destination)
        {
            for (int i = 0; i < Bones.Count; i++) destination[i] = Matrix.Identity;
        }
    }

    /// <summary>A blank font: each character is 20 by 40.</summary>
    public class SpriteFont
    {
        /// <summary>
        /// Width follows the longest line and height the line count, with a trailing \r not
        /// counted: "ab\r\ncde" gives 3 × 20 = 60 by 2 × 40 = 80. XNA measures by the font's glyph
        /// widths and line spacing instead.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.TrimEnd('\r').Length);
            return new Vector2(longest * 20, lines.Length * 40);
        }
    }

    public class SpriteBatch : IDisposable
    {
        public SpriteBatch(GraphicsDevice device) { GraphicsDevice = device; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        /// <summary>
        /// Begin and End keep no state, so drawing outside a Begin/End pair passes here, where XNA
        /// throws InvalidOperationException.
        /// </summary>
        public void Begin() { }
        public void Begin(SpriteBlendMode blendMode) { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void Draw(Texture2D texture, Vector2 position, Color color) { }
        public void Draw(Texture2D texture, Rectangle destination, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void DrawString(SpriteFont font, string text, Vector2 position, Color color) { ScriptHost.DrawString(text); }
        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { ScriptHost.DrawString(text); }
        public void End() { }
        public void Dispose() { }
    }
}
