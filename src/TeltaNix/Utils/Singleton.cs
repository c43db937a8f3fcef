/*
 * Base for one-per-type components: the first instance to reach Awake becomes instance, later ones
 * destroy their whole GameObject, and subclasses that override Awake or OnDestroy must call the
 * base methods.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		private static T m_Instance;
		public static T instance {
			get { return m_Instance; }
            protected set { m_Instance = value; }
		}

		public static bool IsInstanceExists { get { return m_Instance != null; } }

		protected virtual void Awake()
		{
			//if instance exists, I destroy myself
			if (m_Instance != null)
			{
				Destroy(gameObject);
				return;
			}

			m_Instance = (T)this;
		}

		protected virtual void OnDestroy()
		{
			//destroyed instance is this, I set instance to null
			if (m_Instance == this) {
				m_Instance = null;
			}
		}
	}

}
