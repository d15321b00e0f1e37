/*
 * Footprint decal that is reused through ObjectPoolManager: activate aligns it to the surface
 * below and starts it at low alpha, Update fades it in while the countdown runs, then fades it out
 * and returns it to the pool. Call reset before reusing an instance so the timer restarts.
 */
using UnityEngine;

public class footPrintScript : MonoBehaviour
{
	public bool isActive = false;

	private Color acolor;
	public float selfDestructTime = 12.0f;
	void Start() {
	
	}
	
	public void reset(){
		selfDestructTime = 12.0f;
		isActive = false;
	}
	
	public void activate() {
		adjustToTerrain();
		// Turns it 90 degrees about local x, plus up to one degree of random variation about y.
		transform.Rotate(90, Random.Range(-1.0f, 1.0f),0);
		// Sinks 0.2 units along the new up.
		transform.position -= (transform.up * 0.2f);
		isActive = true;
		Color startColor = GetComponent<Renderer>().material.color;
		startColor.a = 0.3f;
		GetComponent<Renderer>().material.color = startColor;
	}
	
	void Update () {
		if(isActive){
			selfDestructTime -= Time.deltaTime;
			// When time runs out, alpha falls one unit per second (full to zero in about a
			// second); before that, it rises two per second.
			if(selfDestructTime <= 0.0f) {
				acolor = GetComponent<Renderer>().material.color;
				if(acolor.a > 0.0f) {
					acolor.a -= Time.deltaTime * 1;
					GetComponent<Renderer>().material.color = acolor;
				}
				else
				{
					destroyMe();
				}
			} else {
				acolor = GetComponent<Renderer>().material.color;
				if(acolor.a < 1.0f) {
					acolor.a += Time.deltaTime * 2;
					GetComponent<Renderer>().material.color = acolor;
				}
			}
		}
	}
	
	void destroyMe(){
		isActive = false;
		ObjectPoolManager.DestroyPooled(gameObject);
	}
	
	void adjustToTerrain() {
		// Check what's below:
		RaycastHit hit;

		// If nothing is hit, the rotation stays as it was.
		if (Physics.Raycast(transform.position, -transform.up, out hit))
			transform.rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
	}
}
