using UnityEngine;

/// <summary>
/// A resource that can be released and loaded again from its path. Without a path it cannot be
/// reloaded, so Unload keeps it.
/// </summary>
public class DynamicResource
{
	private Object m_resource;

	public string path;

	public DynamicResource(Object resource, string path)
	{
		m_resource = resource;
		this.path = path;
	}

	public Object resource
	{
		get
		{
			if (m_resource == null && !string.IsNullOrEmpty(path))
			{
				m_resource = Resources.Load(path);
			}
			return m_resource;
		}
	}

	public void Unload()
	{
		if (!string.IsNullOrEmpty(path))
		{
			m_resource = null;
		}
	}
}
