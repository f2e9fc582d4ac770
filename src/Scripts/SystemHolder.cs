/*
 * One scene component creates the world and syncer in Awake, makes itself the static instance, and
 * ticks the world once per frame.
 */
using UnityEngine;

public class SystemHolder : MonoBehaviour
{
    public static SystemHolder instance;
    public World world;
    public Syncer syncer;

    void Awake()
    {
        instance = this;
        this.world = new World();
        this.syncer = new Syncer();
    }

    void Update()
    {
        this.world.tick();
    }
}

public class ConnectionPointBody : MonoBehaviour
{
}

public class ScreenUIHolder : MonoBehaviour
{
}
