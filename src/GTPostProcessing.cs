using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Renders the camera into renderFrame while any effect is in use, then runs postProcessingMaterial
/// over it and draws the result to the screen at the end of the frame. Effects that sample the
/// previous frame read the last post-processed image through previousFrame, which is bound to the
/// shader as _PreviousFrame. When nothing is in use, the camera draws straight to the screen and no
/// blit runs.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GTPostProcessing : GTSingletonBehaviour<GTPostProcessing>
{
    [Header("Render Textures")]
    public RenderTexture    currentFrame;
    /// <summary>
    /// Copy of currentFrame made in Update before rendering, so it is always one frame behind. This
    /// is the texture the shader samples as _PreviousFrame.
    /// </summary>
    public RenderTexture    previousFrame;
    /// <summary>
    /// Raw camera output before the material runs. All three textures are replaced with new objects
    /// on every screen size change, so references kept elsewhere stop matching these fields after a
    /// resize.
    /// </summary>
    public RenderTexture    renderFrame;

    [Header("References")]
    public Material         postProcessingMaterial;
    /// <summary>
    /// Used only for plain copies: into previousFrame, and from currentFrame to the screen.
    /// </summary>
    public Material         copyMaterial;
    /// <summary>
    /// Overwritten in OnSingletonInitialize with the Camera this component requires, so an
    /// inspector value is not kept.
    /// </summary>
    public Camera           camera;

    [Header("Debug")]
    [SerializeField] private bool   alwaysUseJuiceShader = true;

    /// <summary>
    /// Property IDs are cached once so per-frame material calls skip the string lookup.
    /// </summary>
    private int             previousFrameShaderProperty;
    private int             verticalFactorShaderProperty;

    private bool            motionBlurStarted;
    /// <summary>
    /// Reference count of current users, not a flag. The pass runs while it is above zero.
    /// </summary>
    private int             postProcessingEffectsActive;
    /// <summary>
    /// Reference count of effects that need the previous frame. On its own it does not switch the
    /// pass on, because anyShaderEffectActive only reads postProcessingEffectsActive.
    /// </summary>
    private int             previousFrameEffectsActive;
    /// <summary>
    /// Snapshot taken in LateUpdate, so OnPreRender and OnPostRender of the same frame always agree
    /// on whether the pass runs.
    /// </summary>
    private bool            anyShaderEffectActive;

    protected override void OnSingletonInitialize()
    {
        camera = GetComponent<Camera>();
        previousFrameShaderProperty = Shader.PropertyToID("_PreviousFrame");

        verticalFactorShaderProperty = Shader.PropertyToID("_verticalFactor");

        // The debug override is applied before SetupFrameSize, so a final build never logs the
        // notice or keeps the shader on.
        if(!GTDebug.IsDebugMode)
        {
            alwaysUseJuiceShader = false;
        }

        if(alwaysUseJuiceShader)
        {
            Debug.Log("Using the Juice shader constantly for debug purposes. Automatically disabled in final build");
        }

        // Sizes the textures to the screen and binds _PreviousFrame before the first frame
        // renders.
        SetupFrameSize();
    }

    /// <summary>
    /// Each call with true must be matched by exactly one call with false. For example, two effects
    /// calling true and one calling false leaves the count at 1, and the pass stays on. The order
    /// of calls within a frame does not matter, because LateUpdate reads the total.
    /// </summary>
    public void UsingPostProcessingEffect(bool use)
    {
        postProcessingEffectsActive += use ? 1 : -1;
    }

    /// <summary>
    /// An effect that samples _PreviousFrame must also call UsingPostProcessingEffect(true). This
    /// count alone only changes how the result is routed, not whether the pass runs.
    /// </summary>
    public void UsingPreviousFrameForPostProcessing(bool use)
    {
        previousFrameEffectsActive += use ? 1 : -1;
    }

    private void Update()
    {
        // The copy runs in Update, before this frame renders, so previousFrame receives the image
        // finished last frame. Moving it after rendering would make it match the current frame.
        if(previousFrameEffectsActive > 0)
        {
            Graphics.Blit(currentFrame, previousFrame, copyMaterial);
        }

        // The resize check comes after the copy. After a size change, the new previousFrame does
        // not yet hold a rendered image until the next copy.
        UpdateFrameRenderSize();
    }

    private void UpdateFrameRenderSize()
    {
        // Only currentFrame is compared, because all three textures are always recreated together
        // at the same size.
        if(currentFrame.width != Screen.width || currentFrame.height != Screen.height)
        {
            SetupFrameSize();
        }
    }

    /// <summary>
    /// Example: at 1920x1080 all three textures become 1920x1080 with a 24-bit depth buffer, and
    /// _verticalFactor is set to 1920/1080, about 1.778.
    /// </summary>
    private void SetupFrameSize()
    {
        // The old texture is released before its reference is dropped, so its GPU memory is freed.
        currentFrame.Release();
        currentFrame = new RenderTexture(Screen.width, Screen.height, 24);

        previousFrame.Release();
        previousFrame = new RenderTexture(Screen.width, Screen.height, 24);

        renderFrame.Release();
        renderFrame = new RenderTexture(Screen.width, Screen.height, 24);

        // The material would otherwise keep pointing at the released texture, so the binding must
        // be redone after every recreation. Any value a caller writes to _PreviousFrame or
        // _verticalFactor is replaced on the next resize.
        SetTexture(previousFrameShaderProperty, previousFrame);
        // this allows us to know the aspect ratio to adjust the smoothness value on the shader. This is unique to the motion blur.
        SetFloat(verticalFactorShaderProperty, (float)Screen.width / Screen.height);
    }

    private void LateUpdate()
    {
        // Evaluated in LateUpdate, after every Update has adjusted the counters, so a change made
        // anywhere during Update applies to this frame's render.
        anyShaderEffectActive = (postProcessingEffectsActive > 0) || alwaysUseJuiceShader;
    }

    private void OnPreRender()
    {
        // Redirects camera output into renderFrame for the material to process. Otherwise the
        // target is set back to null so the camera draws directly to the screen; the null check
        // avoids reassigning it every frame.
        if(anyShaderEffectActive)
        {
            camera.targetTexture = renderFrame;
        }
        else if(camera.targetTexture != null)
        {
            camera.targetTexture = null;
        }
    }

    /// <summary>
    /// Unity runs OnPostRender as a coroutine when it returns IEnumerator. Work after the yield
    /// runs at the end of the frame, after all cameras and GUI have rendered.
    /// </summary>
    private System.Collections.IEnumerator OnPostRender()
    {
        // With no effect active, the camera already drew straight to the screen, so there is
        // nothing to do.
        if(!anyShaderEffectActive)
            yield break;

        yield return new WaitForEndOfFrame();

        // Clears the target so the camera is not left rendering into renderFrame. OnPreRender sets
        // it again next frame if an effect is still active.
        camera.targetTexture = null;

        // When the previous frame is needed, the processed result is kept in currentFrame so that
        // next Update can copy it into previousFrame; it is then copied to the screen. Otherwise a
        // single pass goes straight to the screen.
        if(previousFrameEffectsActive > 0)
        {
            Graphics.Blit(renderFrame, currentFrame, postProcessingMaterial);
            Graphics.Blit(currentFrame, null, copyMaterial);
        }
        else
        {
            Graphics.Blit(renderFrame, null, postProcessingMaterial);
        }
    }

    #region Shader Setters/Getters
    ///<summary>
    ///Returns whether or not the material has a property defined by the property ID
    ///</summary>
    ///<param name="nameID">The property ID ex. shaderPropertyId</param>
    ///<returns>If the material has the property or not</returns>
    public bool HasProperty(int nameID)
    {
        // Every accessor below reads or writes postProcessingMaterial directly. Values persist
        // until changed again and affect every later frame drawn with this material.
        return postProcessingMaterial.HasProperty(nameID);
    }
    /// <summary>
    /// Returns whether or not the material has a property defined by this name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>If the material has the property or not</returns>
    public bool HasProperty(string name)
    {
        return postProcessingMaterial.HasProperty(name);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetFloat(string name, float value)
    {
        postProcessingMaterial.SetFloat(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetFloat(int nameID, float value)
    {
        // The int overloads expect IDs from Shader.PropertyToID, cached once in the same way as
        // previousFrameShaderProperty.
        postProcessingMaterial.SetFloat(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetInt(string name, int value)
    {
        postProcessingMaterial.SetInt(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetInt(int nameID, int value)
    {
        postProcessingMaterial.SetInt(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetColor(string name, Color value)
    {
        postProcessingMaterial.SetColor(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetColor(int nameID, Color value)
    {
        postProcessingMaterial.SetColor(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetVector(string name, Vector4 value)
    {
        postProcessingMaterial.SetVector(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetVector(int nameID, Vector4 value)
    {
        postProcessingMaterial.SetVector(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetMatrix(string name, Matrix4x4 value)
    {
        postProcessingMaterial.SetMatrix(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetMatrix(int nameID, Matrix4x4 value)
    {
        postProcessingMaterial.SetMatrix(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetTexture(string name, Texture value)
    {
        postProcessingMaterial.SetTexture(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetTexture(int nameID, Texture value)
    {
        postProcessingMaterial.SetTexture(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetBuffer(string name, ComputeBuffer value)
    {
        postProcessingMaterial.SetBuffer(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetBuffer(int nameID, ComputeBuffer value)
    {
        postProcessingMaterial.SetBuffer(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    /// <param name="offset">The property array offset</param>
    /// <param name="size">The property array size</param>
    public void SetConstantBuffer(string name, ComputeBuffer value, int offset, int size)
    {
        postProcessingMaterial.SetConstantBuffer(name, value, offset, size);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    /// <param name="offset">The property array offset</param>
    /// <param name="size">The property array size</param>
    public void SetConstantBuffer(int nameID, ComputeBuffer value, int offset, int size)
    {
        postProcessingMaterial.SetConstantBuffer(nameID, value, offset, size);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetFloatArray(string name, List<float> values)
    {
        // Unity fixes a material array property's length at its first set. A later, longer array
        // is cut to that first length.
        postProcessingMaterial.SetFloatArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetFloatArray(int nameID, List<float> values)
    {
        postProcessingMaterial.SetFloatArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetFloatArray(string name, float[] values)
    {
        postProcessingMaterial.SetFloatArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetFloatArray(int nameID, float[] values)
    {
        postProcessingMaterial.SetFloatArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetColorArray(string name, List<Color> values)
    {
        postProcessingMaterial.SetColorArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetColorArray(int nameID, List<Color> values)
    {
        postProcessingMaterial.SetColorArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetColorArray(string name, Color[] values)
    {
        postProcessingMaterial.SetColorArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetColorArray(int nameID, Color[] values)
    {
        postProcessingMaterial.SetColorArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetVectorArray(string name, List<Vector4> values)
    {
        postProcessingMaterial.SetVectorArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetVectorArray(int nameID, List<Vector4> values)
    {
        postProcessingMaterial.SetVectorArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetVectorArray(string name, Vector4[] values)
    {
        postProcessingMaterial.SetVectorArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetVectorArray(int nameID, Vector4[] values)
    {
        postProcessingMaterial.SetVectorArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetMatrixArray(string name, List<Matrix4x4> values)
    {
        postProcessingMaterial.SetMatrixArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetMatrixArray(int nameID, List<Matrix4x4> values)
    {
        postProcessingMaterial.SetMatrixArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The values of the property</param>
    public void SetMatrixArray(string name, Matrix4x4[] values)
    {
        postProcessingMaterial.SetMatrixArray(name, values);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The values of the property</param>
    public void SetMatrixArray(int nameID, Matrix4x4[] values)
    {
        postProcessingMaterial.SetMatrixArray(nameID, values);
    }

    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public float GetFloat(string name)
    {
        return postProcessingMaterial.GetFloat(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public float GetFloat(int nameID)
    {
        return postProcessingMaterial.GetFloat(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public int GetInt(string name)
    {
        return postProcessingMaterial.GetInt(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public int GetInt(int nameID)
    {
        return postProcessingMaterial.GetInt(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Color GetColor(string name)
    {
        return postProcessingMaterial.GetColor(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Color GetColor(int nameID)
    {
        return postProcessingMaterial.GetColor(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Vector4 GetVector(string name)
    {
        return postProcessingMaterial.GetVector(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Vector4 GetVector(int nameID)
    {
        return postProcessingMaterial.GetVector(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Matrix4x4 GetMatrix(string name)
    {
        return postProcessingMaterial.GetMatrix(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Matrix4x4 GetMatrix(int nameID)
    {
        return postProcessingMaterial.GetMatrix(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Texture GetTexture(string name)
    {
        return postProcessingMaterial.GetTexture(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Texture GetTexture(int nameID)
    {
        return postProcessingMaterial.GetTexture(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public float[] GetFloatArray(string name)
    {
        return postProcessingMaterial.GetFloatArray(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public float[] GetFloatArray(int nameID)
    {
        return postProcessingMaterial.GetFloatArray(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Color[] GetColorArray(string name)
    {
        return postProcessingMaterial.GetColorArray(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Color[] GetColorArray(int nameID)
    {
        return postProcessingMaterial.GetColorArray(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Vector4[] GetVectorArray(string name)
    {
        return postProcessingMaterial.GetVectorArray(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Vector4[] GetVectorArray(int nameID)
    {
        return postProcessingMaterial.GetVectorArray(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Matrix4x4[] GetMatrixArray(string name)
    {
        return postProcessingMaterial.GetMatrixArray(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Matrix4x4[] GetMatrixArray(int nameID)
    {
        return postProcessingMaterial.GetMatrixArray(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetFloatArray(string name, List<float> values)
    {
        postProcessingMaterial.GetFloatArray(name, values);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetFloatArray(int nameID, List<float> values)
    {
        postProcessingMaterial.GetFloatArray(nameID, values);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetColorArray(string name, List<Color> values)
    {
        postProcessingMaterial.GetColorArray(name, values);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetColorArray(int nameID, List<Color> values)
    {
        postProcessingMaterial.GetColorArray(nameID, values);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetVectorArray(string name, List<Vector4> values)
    {
        postProcessingMaterial.GetVectorArray(name, values);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetVectorArray(int nameID, List<Vector4> values)
    {
        postProcessingMaterial.GetVectorArray(nameID, values);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetMatrixArray(string name, List<Matrix4x4> values)
    {
        postProcessingMaterial.GetMatrixArray(name, values);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="values">The list filled with the values of the property</param>
    public void GetMatrixArray(int nameID, List<Matrix4x4> values)
    {
        postProcessingMaterial.GetMatrixArray(nameID, values);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetTextureOffset(string name, Vector2 value)
    {
        postProcessingMaterial.SetTextureOffset(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetTextureOffset(int nameID, Vector2 value)
    {
        postProcessingMaterial.SetTextureOffset(nameID, value);
    }
    /// <summary>
    /// Sets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <param name="value">The value of the property</param>
    public void SetTextureScale(string name, Vector2 value)
    {
        postProcessingMaterial.SetTextureScale(name, value);
    }
    /// <summary>
    /// Sets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <param name="value">The value of the property</param>
    public void SetTextureScale(int nameID, Vector2 value)
    {
        postProcessingMaterial.SetTextureScale(nameID, value);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Vector2 GetTextureOffset(string name)
    {
        return postProcessingMaterial.GetTextureOffset(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Vector2 GetTextureOffset(int nameID)
    {
        return postProcessingMaterial.GetTextureOffset(nameID);
    }
    /// <summary>
    /// Gets a property defined by a name
    /// </summary>
    /// <param name="name">The property name ex. "_IntensityModifier"</param>
    /// <returns>The value of the property</returns>
    public Vector2 GetTextureScale(string name)
    {
        return postProcessingMaterial.GetTextureScale(name);
    }
    /// <summary>
    /// Gets a property defined by the property ID
    /// </summary>
    /// <param name="nameID">The property ID ex. shaderPropertyId</param>
    /// <returns>The value of the property</returns>
    public Vector2 GetTextureScale(int nameID)
    {
        return postProcessingMaterial.GetTextureScale(nameID);
    }
    #endregion
}
