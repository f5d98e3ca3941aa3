/// <summary>
/// Laser kinds a light target can require before it gains progress.
/// </summary>
public enum LaserType
{
    Growth,
    Damaging
}
