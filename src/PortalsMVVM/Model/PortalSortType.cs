/*
 * Names the five fields a listing can be ordered by.
 */
using System;

namespace PortalsMVVM.Model;

public enum PortalSortType {
    Name,
    Type,
    LastModifiedDate,
    CreationDate,
    FileSize,
}
