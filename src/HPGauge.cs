/*
 * Instantiates the gauge model from Resources in Awake and keeps its material, then forwards HP
 * and skill ratios to that material's _HPRatio and _SkillRatio floats. The HPRatio and SkillRatio
 * properties only store values and never touch the material.
 */
using UnityEngine;
using System;

public class HPGauge : MonoBehaviour
{
    private Material m_HPGaugeMaterial;
    private string HP_GAUGE_PATH = "Model/UI/UI_gauge";
    private float m_HPRatio = 1f;
    private float m_SkillRatio = 1f;

    void Awake()
    {
        GameObject gaugeObject = UnityEngine.Object.Instantiate(Resources.Load(HP_GAUGE_PATH)) as GameObject;
        
        if (gaugeObject != null)
        {
            m_HPGaugeMaterial = gaugeObject.renderer.material;
        }
    }

    public void SetHPRatio(float ratio)
    {
        m_HPGaugeMaterial.SetFloat("_HPRatio", ratio);
    }

    public void SetSkillRatio(float ratio)
    {
        m_HPGaugeMaterial.SetFloat("_SkillRatio", ratio);
    }

    public float HPRatio
    {
        get { return m_HPRatio; }
        set { m_HPRatio = value; }
    }

    public float SkillRatio
    {
        get { return m_SkillRatio; }
        set { m_SkillRatio = value; }
    }
}
