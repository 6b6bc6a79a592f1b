/*
 * Returns the particle effect's object to its pool when Unity reports that the particle system
 * stopped.
 */
namespace Core
{
	public class ParticlePoolableElement : PoolableElement
	{
		public void OnParticleSystemStopped()
		{
			Return();
		}
	}
}
