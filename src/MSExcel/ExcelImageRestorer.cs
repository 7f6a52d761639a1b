/*
 * Copies every part under /xl/media/ and /xl/drawings/ from the source workbook into the target
 * workbook, overwriting any part at the same URI. The source is opened read-only and the target is
 * opened writable.
 */
using DocumentFormat.OpenXml.Packaging;
using System.IO;
using System.IO.Packaging;

namespace NorneMex.MSExcel;

public static class ExcelImageRestorer
{
	public static void RestoreOriginalImages(string sourcePath, string targetPath)
	{
		using (SpreadsheetDocument sourceDoc = SpreadsheetDocument.Open(sourcePath, false))
		{
			using (SpreadsheetDocument targetDoc = SpreadsheetDocument.Open(targetPath, true))
			{
				var sourcePackage = sourceDoc.Package;
				var targetPackage = targetDoc.Package;

				foreach (PackagePart part in sourcePackage.GetParts())
				{
					// The ordinal prefix test on the URI string also matches nested paths such as
					// /xl/drawings/_rels/.
					if (part.Uri.OriginalString.StartsWith("/xl/media/") || part.Uri.OriginalString.StartsWith("/xl/drawings/"))
					{
						// Slett eksisterende del hvis den finnes
						if (targetPackage.PartExists(part.Uri))
						{
							// The delete must come first because CreatePart throws when a part
							// with that URI already exists.
							targetPackage.DeletePart(part.Uri);
						}

						// Kopierer billeddel fra kilden
						PackagePart newPart = targetPackage.CreatePart(part.Uri, part.ContentType, CompressionOption.Maximum);
						using (Stream sourceStream = part.GetStream(FileMode.Open, FileAccess.Read))
						using (Stream targetStream = newPart.GetStream(FileMode.Create, FileAccess.Write))
						{
							// Raw bytes are copied unchanged, with the content type taken from the
							// source part.
							sourceStream.CopyTo(targetStream);
						}
					}
				}
			}
		}
	}
}
