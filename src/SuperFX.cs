/*
 * Runs a full-screen effect on the attached camera through pass 1 of superFXMat, feeding it
 * sharpen and color-boost vectors. Each frame OnPreRender shrinks the viewport by downSample, and
 * OnRenderImage restores the full rect before blitting. Start must cache the camera before either
 * callback runs.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class SuperFX : MonoBehaviour
{ 
    public Material superFXMat;

    [Range(0.5f, 1.5f)]
    public float Contrast = 1.02f;
    [SerializeField, Range(0f, 15f)] 

    private float _sharpen = 2f;
    [SerializeField, Range(0f, 2f)] 

    private float _brightness = 1.05f; 
    [SerializeField, Range(0.1f, 1f)]
    private float _downSample = 1f;

    public float Sharpen
    {
        get { return _sharpen; }
        set { _sharpen = value; UpdateParams(); }
    }

    public float brightness {
        get { return _brightness; }
        set { _brightness = value; UpdateParams(); }
    }

    public float downSample
    {
        get { return _downSample; }
        // Unlike the other setters this pushes nothing to the material, and the new factor applies
        // at the next OnPreRender.
        set { if (_downSample != value) { _downSample = value; } }
    }

    private Camera camera;
    private Rect _originalRect;
    private Rect _scaledRect;

	void Start()
	{
        camera = GetComponent<Camera>();
    }
    protected void OnPreRender()
    {
        _originalRect = camera.rect;
        // Keeps the same corner and scales the size, e.g. downSample 0.5 turns a 1 by 1 rect into
        // 0.5 by 0.5.
        _scaledRect.Set(_originalRect.x, _originalRect.y, _originalRect.width * _downSample, _originalRect.height * _downSample);
        camera.rect = _scaledRect;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        UpdateParams();
        camera.rect = _originalRect;
        Graphics.Blit(source, destination, superFXMat, 1);
    }

    void UpdateParams()
    {
        superFXMat.SetVector("_Sharpen", new Vector4(_sharpen, 0.035f, .45f, 0.070f));
        superFXMat.SetVector("_ColorBoost", new Vector4(_brightness, 1.25f, .31f, 0));
    }
}
