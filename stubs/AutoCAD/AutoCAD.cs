// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.*): filled by the Dralerel issue with the members Dralerel calls.
