/*
 * Adds tower audio and particle handling to a navigation zone. Clicking a tower turns every tower
 * down through LevelManager and then raises this one. Changing its music recolors its particles
 * and sphere from the song's palette color, then plays or stops the particle systems by music
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransmissionZone : NavigationZone
{
    public bool activated;

    public AudioSource audioForTower;

    public ParticleSystem[] soundParticles;

    private Material sphereColor;
    private Color sphereOriginal;

    protected override void Start()
    {
        // Reading the renderer's material gives this object its own material instance, so
        // recoloring one sphere leaves the others unchanged. The original color is kept for its
        // alpha.
        sphereColor = interactionTrigger.GetComponent<MeshRenderer>().material;
        sphereOriginal = sphereColor.color;
    }

    [ExecuteInEditMode]
    protected override void Update()
    {
        interactionTrigger.transform.localScale = new Vector3(zoneRadius, zoneRadius, zoneRadius);
    }

    public void ClickedTowerButton()
    {
        UI_Manager._UIManager.ClickedATower(this);
        // The order matters: the global volume and particle changes also hit this tower, so its
        // own high values must be applied after them.
        LevelManager.instance.SetAllVolumeLow();
        audioForTower.volume = .8f;
        LevelManager.instance.TurnDownAllParticles();
        HighParticles();
    }

    public void LowParticles()
    {
        foreach (ParticleSystem soundParticle in soundParticles)
        {
            var main = soundParticle.main;
            // Only the alpha of the start color changes; its RGB stays as ChangeParticleColor last
            // set it.
            Color newColor = main.startColor.color;
            newColor.a = .2f;
            main.startColor = newColor;
        }
    }
    public void HighParticles()
    {
        foreach (ParticleSystem soundParticle in soundParticles)
        {
            var main = soundParticle.main;
            Color newColor = main.startColor.color;
            newColor.a = 0.8f;
            main.startColor = newColor;
        }
    }

    public void ChangeParticleColor (MusicType newMusic)
    {
        var main = soundParticles[0].main;
        foreach (ParticleSystem soundParticle in soundParticles)
        {
            Color palleteColor = SongManager._SongManager.returnSong(newMusic).particleColor;
            main = soundParticle.main;
            // Takes the song's palette RGB but keeps each system's current alpha, so a tower's
            // high or low brightness survives a music change.
            Color newColor = new Color(palleteColor.r, palleteColor.g, palleteColor.b, main.startColor.color.a);
            main.startColor = newColor;

            soundParticle.Play();
            // The sphere gets the same RGB with its original alpha.
            newColor.a = sphereOriginal.a;
            sphereColor.color = newColor;

        }

        if (newMusic != MusicType.Static && newMusic != MusicType.None)
        {
                foreach (ParticleSystem soundParticle in soundParticles)
                {
                    soundParticle.Play();
                }
        }
        else if (newMusic == MusicType.Static) //the main particles stay but the other emissions stop
        {
            // Static needs at least four particle systems. The first two keep playing and the
            // third and fourth stop.
            soundParticles[0].Play();
            soundParticles[1].Play();
            soundParticles[2].Stop();
            soundParticles[3].Stop();

        }
        else if (newMusic == MusicType.None)
        {
            foreach (ParticleSystem soundParticle in soundParticles)
            {
                soundParticle.Stop();
            }
        }
    }
}
