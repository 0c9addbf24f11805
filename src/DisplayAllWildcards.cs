/*
 * Keeps a label showing Economy's wildcard count, refreshing it on each WildcardsChangedEvent
 * unless SetSyncWithEconomy has turned syncing off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI dialog which displays current user wildcards.
/// </summary>
public class DisplayAllWildcards : GenericDialog
{
	public Button			button;
	public Text				label;
	bool					syncWithEconomy			= true;


	public override void Start()
	{
		base.Start();

		// Skips the first read when no Economy exists yet, since reading wildcards needs the
		// instance.
		if (Economy.hasInstance)
			SyncWithEconomyOnce();

		Economy.WildcardsChangedEvent		+= OnWildcardsChanged;
	}

	void OnDestroy()
	{
		Economy.WildcardsChangedEvent		-= OnWildcardsChanged;
	}

	void OnWildcardsChanged(int deltaWildcards)
	{
		if (syncWithEconomy)
			SyncWithEconomyOnce();
	}

	public void SetSyncWithEconomy(bool state)
	{
		syncWithEconomy		= state;

		if (syncWithEconomy)
			SyncWithEconomyOnce();
	}

	public void SyncWithEconomyOnce()
	{
		label.text			= Economy.wildcards.ToString();
	}
}
