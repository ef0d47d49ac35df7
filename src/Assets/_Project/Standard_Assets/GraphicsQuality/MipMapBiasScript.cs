/*
 * Applies each listed texture's mipmap bias from an inspector-set list once, when the component
 * wakes.
 */
using UnityEngine;

public class MipMapBiasScript : MonoBehaviour {
	
	[System.Serializable]
	public class TextureAndMipMapBias {
	
		public Texture m_Texture;
		public float m_MipMapBias;
	};
	
	public TextureAndMipMapBias[] m_MipMapBiasEntries;
	
	void Awake(){
		foreach(TextureAndMipMapBias entry in m_MipMapBiasEntries){
			// Entries without an assigned texture are skipped.
			if(entry.m_Texture != null)
				entry.m_Texture.mipMapBias = entry.m_MipMapBias;
		}
	}
}
