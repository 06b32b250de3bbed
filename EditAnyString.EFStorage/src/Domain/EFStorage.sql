CREATE TABLE IF NOT EXISTS [EAS_EditableStringSet] (
    [Key] integer PRIMARY KEY,
    [Context] text COLLATE NOCASE,
    [Value] text,
    [Index] integer
);
