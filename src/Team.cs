using UnityEngine;



/// <summary>
/// Team
/// </summary>
public enum Team
{
    None,
    Delta,
    Recon,
    /// <summary>
    /// All is pinned at 3. A team added right after Recon would also get 3.
    /// </summary>
    All = 3,
}
