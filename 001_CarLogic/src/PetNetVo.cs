

/// <summary>
/// Holds one pet's server-side state and resolves the config rows for it. Those rows are the stats
/// row read via TableReader and the item template, both looked up by petId, cached lazily and
/// cleared when the id changes. Level is clamped to the config's levelLimit. The experience
/// thresholds are read from level curves through PetData.
/// </summary>
public class PetNetVo
{
    public int petExp;
    public int upgradeExp;
    /// <summary>
    /// Starting at -1 means the first real id differs from the default, so the setter stores it and
    /// clears the caches.
    /// </summary>
    private int _petId = -1;
    private string _petName = string.Empty;
    private int _petLevel;
    public int petStage;
    public int petFatige;
    public int petFatigeMax;
    public int showPlace;

    public bool owened;

    public PetSkillNetVo[] skills;

    public PetNetVo()
    { }
    /// <summary>
    /// petId must be set before petLevel, because the level setter reads CfgVo, which is looked up
    /// by petId.
    /// </summary>
    public PetNetVo(PetCfgVo pet)
    {
        petId = pet.petId;
        petLevel = 1;
    }
    public int petId
    {
        get
        {
            return _petId;
        }
        set
        {
            if (_petId == value)
                return;
            _petId = value;
            _CfgVo = null;
            _TemplateCfg = null;
        }
    }
    public string petName
    {
        get
        {
            // The petId setter does not reset _petName, so once the template name is copied here
            // it stays after later id changes.
            if (string.IsNullOrEmpty(_petName) && TempleteCfg != null)
            {
                _petName = TempleteCfg.m_itemName;
            }
            return _petName;
        }
        set
        {
            _petName = value;
        }
    }
    public int petBaseExp
    {
        get
        {
            var level = petLevel - 1;
            if (petLevel <= 0)
                return 0;
            string expCurveName = CfgVo.upCurve;
            int exp = 0;
            // Example: at level 3 with initialLevel 5, level 2 is below 5, so the previous pet's
            // upCurve is used instead of this pet's.
            if (level < CfgVo.initialLevel)
            {
                int preId = CfgVo.PrePetId;
                PetCfgVo preCfg = PetData.GetCfgPet(preId);
                if (preCfg == null)
                    return 0;
                expCurveName = preCfg.upCurve;
            }
            exp = PetData.GetExp(level, expCurveName);
            return exp;
        }
    }
    public int petNextExp
    {
        get
        {
            int level = petLevel;
            string curve = CfgVo.upCurve;
            int maxLevel = PetData.GetPetMaxLevel(petId);
            int nextExp = PetData.GetExp(level, curve);
            // At max level, or when the curve has no entry, this returns petBaseExp.
            if (nextExp <= 0 || level >= maxLevel)
                nextExp = petBaseExp;
            return nextExp;
        }
    }
    public int petLevel
    {
        get
        {
            return _petLevel;
        }
        set
        {
            _petLevel = value;
            if (_petLevel > CfgVo.levelLimit)
            {
                _petLevel = CfgVo.levelLimit;
            }
        }
    }

    public bool IsFatigeEmpty
    {
        get
        {
            return petFatige <= 0;
        }
    }

    public bool IsTimeToPhaseUp
    {
        get
        {
            bool have = PetData.HavePhaseLevel(this);
            return have;
        }
    }

    public ItemTemplateInfo TempleteCfg
    {
        get
        {
            if (_TemplateCfg != null)
                return _TemplateCfg;
            // On a miss the field stays null, so the lookup is retried on the next call.
            if (!ItemTemplateConfig.GetInstance().m_Defines.TryGetValue(_petId, out _TemplateCfg))
            {
                MsgBox.ShowDebug("找不到PetId = " + _petId + "对应的模版表信息");
            }
            return _TemplateCfg;
        }
    }
    ItemTemplateInfo _TemplateCfg;
    #region #reference

    public CarLevelClass PetClass
    {
        get
        {
            if (TempleteCfg == null)
                return CarLevelClass.R0;
            return TempleteCfg.m_itemClass;
        }
    }

    /// <summary>
    /// 对应的静态表
    /// </summary>
    public PetCfgVo CfgVo
    {
        get
        {
            if (_CfgVo != null)
                return _CfgVo;
            // A null result is not cached and is looked up again on each call.
            _CfgVo = TableReader.GetInfo<PetCfgVo>(petId);
            return _CfgVo;
        }
    }
    PetCfgVo _CfgVo;
    #endregion
}
