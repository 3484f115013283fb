/*
 * Holds lower-body definitions loaded from XML into an int-keyed dictionary on a lazily created
 * singleton, and finds one by its m_templateId. InitXML must run before any lookup, because the
 * search iterates m_Defines directly.
 */
using System.Collections.Generic;

public class LbodyDefineInfo
{
	public int m_templateId;
	public string m_lbody;
	public string m_shoes;
	
	
    public LbodyDefineInfo(int templateId, string lbody,string shoes)
    {
		this.m_templateId=templateId;
        this.m_lbody=lbody;
		this.m_shoes=shoes;
	}

	
}

	public class LbodyConfig
	{
		private static LbodyConfig m_Instance=null;

		public Dictionary<int, LbodyDefineInfo> m_Defines;
		public void InitXML()
		{
			m_Defines=XmlOperation.Instance.LoadXML_LBodyConfig();
		}
		
		public LbodyConfig()
		{
		}
		
		public static LbodyConfig GetInstance()
		{
			if(m_Instance==null)
				m_Instance=new LbodyConfig();
			return m_Instance;
		}
		
		/// <summary>
		/// Scans every value instead of indexing by key. It returns the first entry in enumeration
		/// order whose m_templateId matches, or null when none does.
		/// </summary>
		public LbodyDefineInfo GetLbodyVoByTemplateId(int _templateId)
		{
			LbodyDefineInfo lbodyDefineInfo=null;			
			foreach (KeyValuePair<int, LbodyDefineInfo> pair in m_Defines)
			{
				if (pair.Value.m_templateId == _templateId)
				{
					lbodyDefineInfo = pair.Value;
					break;
				}
			}	
			return lbodyDefineInfo;
		}
	}
