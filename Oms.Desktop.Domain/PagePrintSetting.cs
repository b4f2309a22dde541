/*
 * Pairs one page of a document with its print rotation and crop area.
 */
namespace Oms.Domain;

public sealed record PagePrintSetting(string DocumentId, int Page, int Rotation, CropArea Crop);
