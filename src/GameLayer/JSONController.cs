/*
 * Writes a vehicle's installed consumables (the JSON text VehicleHangar builds) to
 * JSONData/<vehicle id>.txt, the file VehicleHangar.LoadMiniJSON reads back.
 */
using System.IO;

public static class JSONController
{
    private static readonly string folder = "JSONData";

    public static void Save(int vehicleId, string json)
    {
        Directory.CreateDirectory(folder);

        File.WriteAllText(Path.Combine(folder, vehicleId + ".txt"), json);
    }
}
