// Stand-in for MahApps.Metro.IconPacks: filled by the JALVORO issue with the icon kinds JALVORO names.
