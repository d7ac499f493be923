/*
 * Flashes this object a fixed orange for 0.06 s each time click is called, then restores the color
 * saved at Start; a Renderer's material is used if present, otherwise a RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighlightPanel : MonoBehaviour {
	private Material m_Material;
	RawImage raw;
	float counter;
	Color color_;

	void Start(){
		if (GetComponent<Renderer> ()) {
			m_Material = GetComponent<Renderer> ().material;
			color_ = m_Material.color;
		} 
		raw = GetComponent<RawImage> ();
		if (raw) {
			color_ = raw.color;
		}

	}

	void Update(){
		if (counter > 0) {
			counter -= Time.deltaTime;
			if (counter <= 0) {
				if (m_Material) {
					m_Material.color = color_;
				} else if (raw) {
					raw.color = color_;
				}
			}
		}
	}

	public void click(){
		if (m_Material) {
			m_Material.color = new Color (1f, 0.7f, 0.03f, 1f);
		} else if (raw) {
			raw.color = new Color (1f, 0.7f, 0.03f, 1f);
		}
		counter = 0.06f;
	}
}
