using System.Collections;
using UnityEngine;

/// <summary>
/// A worker of the bee boss. Called home by SubState_Bee_CallWorker, it flies to its place around
/// the bee at the parameter's worker speed and reports its arrival.
/// </summary>
public class WorkerBee : MonoBehaviour
{
	private SubState_Bee_CallWorker m_Owner;

	public void Init(SubState_Bee_CallWorker owner)
	{
		m_Owner = owner;
	}

	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}

	public IEnumerator ComeBackHome(Vector3 offset)
	{
		SetActive(true);
		var bee = (Bee)m_Owner.Owner;
		var start = transform.position;
		var home = bee.CacheTrans.position + offset;
		var time = Vector3.Distance(start, home) / bee.BeeParam.WorkerSpeed;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(start, home, t / time);
			yield return null;
		}
		transform.position = home;
		m_Owner.EndWorkerMove();
	}
}
